/*
 * Runs an external console program, located by a settings path relative to the application's base
 * directory, and returns its exit code, standard output and standard error as a ProcessState. Each
 * public Create_ method passes the quoted plot file path plus a different mode flag from -1 to -5
 * to ExcuteBPLOT. ExcuteBPLOT blocks the caller until the child exits. If starting or reading the
 * process throws, the error is shown in a message box and the exit code is set to -99.
 */
using System;
using System.Diagnostics;
using System.Windows;



namespace WpfApp2
{
    /// <summary>
    /// コンソールプロセスの結果
    /// </summary>
    struct ProcessState
    {
        /// <summary>終了コード</summary>
        public int ExitCode { get; internal set; }
        /// <summary>標準出力</summary>
        public string StandardOut { get; internal set; }
        /// <summary>標準エラー</summary>
        public string StandardError { get; internal set; }
    }

    /// <summary>
    /// bplotのコンソールプログラムとプロセス通信するためのクラス
    /// </summary>
    class BplotConnect
    {
        #region コンストラクタ

        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static BplotConnect()
        {
            // bpLotの実行ファイルのパス取得
            BplotPath = Properties.Settings.Default.BPLOT_PATH;
        }
        #endregion

        #region 変数宣言

        /// <summary>bplot.exeへのパス</summary>
        static string BplotPath;

        #endregion

        #region 静的メソッド

        /// <summary>
        /// コンソールプロセスを実行して、標準出力と標準エラーの内容を戻す
        /// </summary>
        /// <param name="args">引数</param>
        /// <returns></returns>
        static ProcessState ExcuteBPLOT(params string[] args)
        {

            // Starts with ExitCode 0 and null strings; fields are filled only as each step
            // succeeds.
            ProcessState p = new ProcessState();


            // 引数がstring型の配列になっているので文字列に変換
            string arguments = "";
            // Joins with a trailing space, e.g. ("\"a b.txt\"", "-1") gives "\"a b.txt\" -1 "; no
            // quoting is added here, so callers must quote arguments containing spaces.
            foreach (string arg in args) arguments += arg + " ";



            // プロセスの開始。これからコンソールプログラム相当の"BplotPath"を実行している。
            Process procBplot = new Process();

            // コンソールプログラムのパスを指定
            procBplot.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + BplotPath;

            // コンソールプログラムの引数を指定
            procBplot.StartInfo.Arguments = arguments;

            // プロセス生成時に標準出力するウィンドウを開かない。
            procBplot.StartInfo.CreateNoWindow = true;
            // Shell execution must be off for standard output and error to be redirected.
            procBplot.StartInfo.UseShellExecute = false;

            // 標準出力もしくは標準エラーに出力された場合にこのアプリケーションが受け取れるように設定
            procBplot.StartInfo.RedirectStandardOutput = true;
            procBplot.StartInfo.RedirectStandardError = true;

            try
            {
                // プロセスを開始 
                procBplot.Start();


                // 標準出力・標準エラーを取得 
                // Standard error is read in the background while standard output is read, so a
                // full stderr pipe cannot block the child.
                var error = procBplot.StandardError.ReadToEndAsync();
                // Output is read to the end before WaitForExit, so the child never stalls on a
                // full output pipe while this thread waits.
                p.StandardOut = procBplot.StandardOutput.ReadToEnd();
                // Result blocks until the background read of standard error completes.
                p.StandardError = error.Result;

                // コンソールプログラム終了待ち
                procBplot.WaitForExit();

                // 終了理由を取得 
                p.ExitCode = procBplot.ExitCode;

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "予期せぬエラー", System.Windows.MessageBoxButton.OK, MessageBoxImage.Hand);
                // -99 marks a failure on this side, not one reported by the child; output fields
                // may still be null.
                p.ExitCode = -99;
            }

            finally
            {
                // Releases the process resources on both the success and the failure path.
                procBplot.Close();
            }

            return p;
        }





        #region ビットマップ作成

        public static ProcessState Create_bitmap_file(string bplot_file_path)
        {
            // Quotes the path so a path with spaces reaches the program as one argument.
            return ExcuteBPLOT("\"" + bplot_file_path + "\"", "-1");
        }
        
        #endregion

        #region PostscriptText作成

        public static ProcessState Create_postscript_file(string bplot_file_path)
        {
            return ExcuteBPLOT("\"" + bplot_file_path + "\"", "-2");
        }
        #endregion

        #region 構文解析


        public static ProcessState Create_parse_file(string bplot_file_path )
        {
            return ExcuteBPLOT("\"" + bplot_file_path + "\"", "-3");
        }
        #endregion

        #region 結果から図面データ・OTファイルを作成する

        public static ProcessState Create_out_file(string bplot_file_path)
        {
            return ExcuteBPLOT("\"" + bplot_file_path + "\"", "-4");
        }
        #endregion

        #region 標準手順まで実行

        public static ProcessState Create_standard_file(string bplot_file_path )
        {
            // Like the other Create_ methods, this blocks the calling thread until the program
            // exits.
            return ExcuteBPLOT("\"" + bplot_file_path + "\"", "-5");
        }
        #endregion

        #endregion
    }
}
