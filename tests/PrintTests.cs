/*
 * Tests Print against a real serial link: the constructor starts socat to join two
 * pseudo-terminals linked as A and B in a fresh temp folder, and Dispose kills socat and deletes
 * the folder. Each test writes through Print on A and reads on B with SerialPort, or checks that a
 * port's baud and parity indexes persist only while the same port stays selected.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using WpfApp2;
using Xunit;

namespace WpfApp2.Tests
{
    /// <summary>
    /// Print over a pty pair that socat joins: what is written to port A is read back on B.
    /// </summary>
    public class PrintTests : IDisposable
    {
        readonly string dir = Directory.CreateTempSubdirectory("print").FullName;
        readonly Process socat;
        string A => System.IO.Path.Combine(dir, "A");
        string B => System.IO.Path.Combine(dir, "B");

        public PrintTests()
        {
            socat = Process.Start("socat", $"pty,raw,echo=0,link={A} pty,raw,echo=0,link={B}");
            // socat makes the links asynchronously, so this polls up to 100 times at 50 ms, about
            // 5 seconds, before failing.
            for (int i = 0; i < 100 && !(File.Exists(A) && File.Exists(B)); i++) { Thread.Sleep(50); }
            Assert.True(File.Exists(A) && File.Exists(B), "socat made no pty pair");
        }

        public void Dispose()
        {
            socat.Kill();
            socat.WaitForExit();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Printout_sends_the_file_to_the_selected_port()
        {
            string file = System.IO.Path.Combine(dir, "tmp.out");
            File.WriteAllText(file, "10 20\r\n30 40\r\n");
            var print = new Print(file) { Ports = new[] { A }, Selectport = 0 };

            using var reader = new SerialPort(B) { ReadTimeout = 5000 };
            reader.Open();
            print.Printout();
            var got = new byte[14];
            // Read may return fewer bytes than asked, so this loops until all 14 bytes of "10
            // 20\r\n30 40\r\n" arrive.
            for (int n = 0; n < got.Length;) { n += reader.Read(got, n, got.Length - n); }
            Assert.Equal("10 20\r\n30 40\r\n", System.Text.Encoding.ASCII.GetString(got));
        }

        [Fact]
        public void Printout_without_a_port_sends_nothing()
        {
            var print = new Print(System.IO.Path.Combine(dir, "missing.out")) { Ports = new[] { A }, Selectport = -1 };

            using var reader = new SerialPort(B) { ReadTimeout = 500 };
            reader.Open();
            print.Printout();
            // With Selectport -1 nothing reaches B, so the 500 ms read timeout throws.
            Assert.Throws<TimeoutException>(() => reader.ReadByte());
        }

        [Fact]
        public void Selecting_the_same_port_keeps_its_settings_and_another_starts_fresh()
        {
            var print = new Print("tmp.out") { Ports = new[] { A, B }, Selectport = 0 };
            print.BaudrateIndex = 0;
            print.ParityIndex = 2;

            print.Selectport = 0;
            Assert.Equal(0, print.BaudrateIndex);
            Assert.Equal(2, print.ParityIndex);

            // Selecting a different index rebuilds the port for B with 9600 baud and parity index
            // 0.
            print.Selectport = 1;
            Assert.Equal(B, print.Sp.PortName);
            Assert.Equal(Array.IndexOf(print.Baudrate, 9600), print.BaudrateIndex);
            Assert.Equal(0, print.ParityIndex);
        }
    }
}
