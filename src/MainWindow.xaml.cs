/*
 * Drives the main editing window for a BPLOT document. A shared BplotData object holds the
 * document, and each command regenerates postscript through BplotConnect and loads it into BplotPs
 * viewers or the BplotEditor canvas. Tab switches, file commands and printing first fold pending
 * canvas edits back into the document text with Update_bplot_str, often followed by
 * Write_bplot_str, and then rebuild the view they need. Drawing on the editor canvas is a
 * three-step gesture: MouseDown creates a preview shape and records the press point in prev,
 * MouseMove reshapes it, and MouseUp passes the final geometry to a bplot_data.add_* method and
 * marks the document changed. The select tool uses the same three handlers, with the selecting,
 * select and direction fields deciding between rubber-band selection, moving and corner resizing.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using WpfApp2.ConcreateElement;
using WpfApp2.ConcreateFigure;

namespace WpfApp2
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Null until the constructor assigns it after InitializeComponent. Tab_changed, setup and
        /// Window_PreviewKeyDown return early while it is still null.
        /// </summary>
        internal BplotData bplot_data;

        /// <summary>
        /// Pointer position at the last MouseDown or the last fully processed MouseMove. Moving
        /// subtracts it from the current position to get the drag delta for each event.
        /// </summary>
        private System.Windows.Point mouse_position { get; set; } = new System.Windows.Point(-1, -1);
        /// <summary>
        /// Press point of the current drag. The sentinel (-1, -1) means no drag is in progress; it
        /// is set when a press falls outside the drawing area and after every MouseUp. MouseMove
        /// only tests for negative coordinates, while MouseUp tests for exactly -1.
        /// </summary>
        private System.Windows.Point prev { get; set; } = new System.Windows.Point(-1, -1);

        /// <summary>
        /// Preview shapes are created on MouseDown and reshaped on MouseMove, and MouseUp hands the
        /// same instance to bplot_data. For the polyline tool, line is the rubber segment from the
        /// last vertex to the cursor and polyline collects the clicked vertices. rect also serves
        /// as the gray selection marquee.
        /// </summary>
        private Line line { get; set; }
        private Ellipse ellipse { get; set; }
        private Rectangle rect { get; set; }
        private Polygon polygon { get; set; }
        private Polyline polyline { get; set; }
        /// <summary>
        /// Dashed grid lines currently on editorCanvas, kept so they can be removed before the grid
        /// is rebuilt or hidden.
        /// </summary>
        private List<Line> gridline { get; set; } = new List<Line>();

        /// <summary>
        /// Parsed from the combo boxes on every MouseDown, so a change applies from the next press.
        /// Preview strokes are dotsize + 0.5 wide.
        /// </summary>
        private int dotsize { get; set; }
        private double pitch { get; set; }

        /// <summary>
        /// Corner index returned by get_in_corner for a selected object at the press point. Values
        /// 1 to 4 are resize handles and 0 or less means no corner. MouseUp resets it to -1, and
        /// Change_Scale may return a new value while resizing.
        /// </summary>
        private int direction { get; set; }

        /// <summary>
        /// True while a polyline is being built across several clicks; the double click that
        /// finishes it clears it.
        /// </summary>
        private bool drawing { get; set; }

        /// <summary>
        /// True while the gray rubber-band rectangle is being dragged in select mode.
        /// </summary>
        private bool selecting { get; set; }

        /// <summary>
        /// After a rubber band, MouseUp sets this to the number of selected objects. Values above 1
        /// therefore mean a group, which MouseDown treats differently, and resizing in MouseMove
        /// needs exactly 1.
        /// </summary>
        private int select { get; set; } //0:非選択,1:クリックで選択 2:ドラッグで選択

        private bool combobox_changed { get; set; }//コンボボックスが操作されたかを判定する
        /// <summary>
        /// Braille output window, opened by btn_braille_Click and closed on some tab switches and
        /// tool changes.
        /// </summary>
        private BrailleWindow window { get; set; }

        public MainWindow()
        {
            InitializeComponent();
            DataContext = bplot_data;
            // GetCommandLineArgs puts the executable path at index 0, so a length above 1 means a
            // file argument was passed; only index 1 is used.
            string[] cmds = Environment.GetCommandLineArgs();
            if (cmds.Length > 1)
            {
                string p = cmds[1];
                bplot_data = new BplotData(p);

            }
            else
            {
                bplot_data = new BplotData();
            }
            DataContext = bplot_data;
            // setup renders both viewers and the editor canvas from the document just created.
            setup();
            // Index 1 is the preview tab. The preview is regenerated at zoom 0.8 only when the
            // postscript conversion exits with code 0.
            if (cmds.Length > 1)
            {
                tabControl.SelectedIndex = 1;
                sliderzoom.Value = 0.8;
                if (BplotConnect.Create_postscript_file(bplot_data.Bplot_path).ExitCode == 0)
                {
                    new BplotPs(Viewer, bplot_data.Ps_path);
                }
            }
        }
        /// <summary>
        /// Rebuilds the view of the newly selected tab from the current document: 0 menu, 1
        /// preview, 2 editor, 3 command line.
        /// </summary>
        private void Tab_changed(object sender, SelectionChangedEventArgs e)
        {
            if (bplot_data is null)
            {
                return;
            }
            int selectedtab = tabControl.SelectedIndex;
            // combobox_changed is set by the dot size and pitch combo box handlers. When it is set
            // and the editor tab is current, the flag is cleared and the editor is left untouched
            // instead of being rebuilt. On any other tab the stale flag is only cleared and the
            // switch proceeds normally.
            if (selectedtab == 2 && combobox_changed)
            {
                combobox_changed = false;
                return;
            }
            if (selectedtab != 2 && combobox_changed)
            {
                combobox_changed = false;
            }
            // Pending canvas edits are folded into the document text and written before any tab
            // regenerates postscript from Bplot_path.
            if (bplot_data.Changed_bplot_str)
            {
                bplot_data.Update_bplot_str();
                bplot_data.Write_bplot_str();
            }
            switch (selectedtab)
            {
                case 0://メニュータブに変更された際の処理
                    if (window is not null)
                    {
                        window.Close();
                        window.InitializeComponent();
                    }
                    // editorCanvas is parsed into bplot_data before the menu preview is
                    // regenerated, so the menu shows what was last drawn.
                    bplot_data.parse(editorCanvas);
                    BplotConnect.Create_postscript_file(bplot_data.Bplot_path);
                    new BplotPs(menuViewer, bplot_data.Ps_path);
                    break;
                case 1://プレビュータブに変更された際の処理
                    if (window is not null)
                    {
                        window.Close();
                        window.InitializeComponent();
                    }
                    bplot_data.parse(editorCanvas);
                    // Zoom is reset to 0.8 on every switch to the preview tab, whatever it was
                    // before.
                    sliderzoom.Value = 0.8;
                    BplotConnect.Create_postscript_file(bplot_data.Bplot_path);
                    new BplotPs(Viewer, bplot_data.Ps_path);
                    break;
                case 2://エディタータブに変更された際の処理
                    // The editor canvas is rebuilt from fresh postscript only when conversion
                    // exits with 0. Otherwise this method leaves the canvas contents as they were.
                    if (BplotConnect.Create_postscript_file(bplot_data.Bplot_path).ExitCode == 0)
                    {
                        new BplotEditor(editorCanvas, bplot_data.Ps_path);
                        bplot_data.parse(editorCanvas);
                        bplot_data.draw();
                    }
                    // The grid is built after the canvas rebuild so it sits on the current canvas.
                    // Old lines are removed first, so switching tabs repeatedly never stacks
                    // duplicate grids.
                    if (checkbox_gridline.IsChecked.Value)
                    {
                        gridline.ForEach(l => editorCanvas.Children.Remove(l));
                        gridline.Clear();

                        for (int i = 0; i < 40; i++)
                        {
                            Line l = new Line();
                            l.Stroke = Brushes.Black;
                            l.StrokeDashArray = new DoubleCollection() { 2, 2 };
                            l.StrokeThickness = 0.25;
                            l.X1 = 4 + 14.7 * i;
                            l.Y1 = 68;
                            l.X2 = 4 + 14.7 * i;
                            l.Y2 = 774;
                            gridline.Add(l);
                        }
                        for (int i = 3; i < 27; i++)
                        {
                            Line l = new Line();
                            l.Stroke = Brushes.Black;
                            l.StrokeDashArray = new DoubleCollection() { 2, 2 };
                            l.StrokeThickness = 0.25;
                            l.X1 = 5;
                            l.Y1 = 67 + 29.58 * (i - 3);
                            l.X2 = 591;
                            l.Y2 = 67 + 29.58 * (i - 3);
                            gridline.Add(l);
                        }
                        gridline.ForEach(l => editorCanvas.Children.Add(l));
                    }
                    else
                    {
                        gridline.ForEach(l => editorCanvas.Children.Remove(l));
                        gridline.Clear();
                    }
                    break;
                case 3://コマンドラインタブに変更された際の処理
                    // The command-line tab shows the document contents as returned by
                    // SaveAjust_bplot_str.
                    textblock_command.Text = bplot_data.SaveAjust_bplot_str(bplot_data.Bplot_contents);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Regenerates postscript and loads it into both viewers, then runs the conversion a second
        /// time and loads the editor canvas. Each step skips its views when the exit code is not 0.
        /// Called after every new, open and save, so all views follow the current document.
        /// </summary>
        private void setup()
        {

            if (bplot_data is null)
            {
                return;
            }
            if (BplotConnect.Create_postscript_file(bplot_data.Bplot_path).ExitCode == 0)
            {
                new BplotPs(Viewer, bplot_data.Ps_path);
                new BplotPs(menuViewer, bplot_data.Ps_path);
            }
            if (BplotConnect.Create_postscript_file(bplot_data.Bplot_path).ExitCode == 0)
            {
                new BplotEditor(editorCanvas, bplot_data.Ps_path);
            }

        }

        //--------------------------ボタング------------------------------------
        #region ボタング
        public void NewFile_Excuted(object sender, ExecutedRoutedEventArgs e)//新規作成
        {
            // Starts a new document. Edits are first folded into the text so Compare_file sees
            // them. When Compare_file returns true, the new file is created at once. Otherwise Yes
            // saves first and continues only if the save completed, No discards, and Cancel leaves
            // everything unchanged.
            if (bplot_data.Changed_bplot_str)
            {
                bplot_data.Update_bplot_str();
            }
            if (bplot_data.Compare_file())
            {
                bplot_data.Create_newfile();
                // setup and parse re-render every view for the newly created document.
                setup();
                bplot_data.parse(editorCanvas);
            }
            else
            {
                // The WinForms box returns Yes, No or Cancel. Cancel matches neither branch, so
                // the document stays as it was.
                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("Do you want to save the changes?", WpfApp2.Properties.Settings.Default.EXENAME,
                System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.None,
                System.Windows.Forms.MessageBoxDefaultButton.Button1);
                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    // SaveAs_Excuted() returns false when its save dialog is cancelled, so the new
                    // document is created only after a completed save.
                    if (SaveAs_Excuted())
                    {
                        bplot_data.Create_newfile();
                        setup();
                        bplot_data.parse(editorCanvas);
                    }
                }
                else if (result == System.Windows.Forms.DialogResult.No)
                {
                    bplot_data.Create_newfile();
                    setup();
                    bplot_data.parse(editorCanvas);
                }
            }
        }
        /// <summary>
        /// Opens a .bpl file chosen in a dialog, offering to save unsaved changes first with the
        /// same Yes/No/Cancel rules as NewFile_Excuted. Any other extension shows an error and
        /// keeps the current document open.
        /// </summary>
        public void Open_Executed(object sender, ExecutedRoutedEventArgs e)//開く
        {
            OpenFileDialog dialog = new OpenFileDialog()
            {
                Title = "開く",
                FileName = "",
                Filter = "BPLOTファイル(*.BPL)|*.BPL|すべてのファイル(*.*)|*.*",
                FilterIndex = 1,
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)
            };
            if (dialog.ShowDialog() == true)
            {
                // string.Compare with ignoreCase true accepts .bpl in any letter case. The
                // all-files filter can still return other extensions, and those are rejected here.
                if (string.Compare(System.IO.Path.GetExtension(dialog.FileName), ".bpl", true) == 0)
                {
                    if (bplot_data.Changed_bplot_str)
                    {
                        bplot_data.Update_bplot_str();
                    }
                    // When Compare_file returns true, the current document is saved and the new
                    // file opened. Its text is then updated and written before the views are
                    // rebuilt.
                    if (bplot_data.Compare_file())
                    {
                        bplot_data.Save_bplot_str();
                        bplot_data.Open_bplot(dialog.FileName);
                        bplot_data.Update_bplot_str();
                        bplot_data.Write_bplot_str();
                        setup();
                        bplot_data.parse(editorCanvas);
                        bplot_data.draw();
                        // On the menu tab, the braille window is closed and menuViewer is reloaded
                        // from newly generated postscript after parse and draw.
                        if (tabControl.SelectedIndex == 0)
                        {
                            if (window is not null)
                            {
                                window.Close();
                                window.InitializeComponent();
                            }
                            BplotConnect.Create_postscript_file(bplot_data.Bplot_path);
                            new BplotPs(menuViewer, bplot_data.Ps_path);
                        }
                    }
                    else
                    {
                        System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("Do you want to save the changes?",
                        WpfApp2.Properties.Settings.Default.EXENAME,
                        System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.None,
                        System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        if (result == System.Windows.Forms.DialogResult.Yes)
                        {
                            // The selected file is opened only if the save completed; cancelling
                            // the save dialog abandons the open.
                            if (SaveAs_Excuted())
                            {
                                bplot_data.Save_bplot_str();
                                bplot_data.Open_bplot(dialog.FileName);
                                setup();
                                bplot_data.parse(editorCanvas);
                                bplot_data.draw();
                                if (tabControl.SelectedIndex == 0)
                                {
                                    if (window is not null)
                                    {
                                        window.Close();
                                        window.InitializeComponent();
                                    }
                                    BplotConnect.Create_postscript_file(bplot_data.Bplot_path);
                                    new BplotPs(menuViewer, bplot_data.Ps_path);
                                }
                            }
                        }
                        else if (result == System.Windows.Forms.DialogResult.No)
                        {
                            // No discards the current edits and opens the selected file directly,
                            // without Save_bplot_str.
                            bplot_data.Open_bplot(dialog.FileName);
                            setup();
                            bplot_data.parse(editorCanvas);
                            bplot_data.draw();
                            if (tabControl.SelectedIndex == 0)
                            {
                                if (window is not null)
                                {
                                    window.Close();
                                    window.InitializeComponent();
                                }
                                BplotConnect.Create_postscript_file(bplot_data.Bplot_path);
                                new BplotPs(menuViewer, bplot_data.Ps_path);
                            }
                        }
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("BPLOTファイル(*.bpl)を指定してください。",
                    "エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Folds pending edits into the text and closes. Close raises Closing, so Window_Closing
        /// still decides whether to prompt or cancel.
        /// </summary>
        public void Close_Executed(object sender, ExecutedRoutedEventArgs e)//閉じる
        {
            if (bplot_data.Changed_bplot_str)
            {
                bplot_data.Update_bplot_str();
            }
            Close();
        }
        /// <summary>
        /// Saves to the current path, or first asks for one when Tmp_flag is set; cancelling that
        /// dialog saves nothing. After saving, setup, parse and draw rebuild every view from the
        /// saved document.
        /// </summary>
        public void Save_Excuted(object sender, ExecutedRoutedEventArgs e)//保存
        {
            if (bplot_data.Tmp_flag)
            {
                SaveFileDialog saveFileDialog1 = new SaveFileDialog()
                {
                    Title = "名前を付けて保存",
                    InitialDirectory = @Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                    FileName = "*.bpl",
                    Filter = "BPLファイル|*.bpl|すべてのファイル|*.*",
                    FilterIndex = 1,
                    RestoreDirectory = true
                };
                if (saveFileDialog1.ShowDialog() == true)
                {
                    if (bplot_data.Changed_bplot_str)
                    {
                        bplot_data.Update_bplot_str();
                    }
                    // The chosen path becomes the document's path before Save_bplot_str runs, so
                    // later plain saves reuse it.
                    bplot_data.Bplot_file_path = saveFileDialog1.FileName;
                    bplot_data.Save_bplot_str();
                    setup();
                    bplot_data.parse(editorCanvas);
                    bplot_data.draw();
                }
            }
            else
            {
                if (bplot_data.Changed_bplot_str)
                {
                    bplot_data.Update_bplot_str();
                }
                bplot_data.Save_bplot_str();
                setup();
                bplot_data.parse(editorCanvas);
                bplot_data.draw();
            }
        }
        /// <summary>
        /// Always asks for a path, even when the document already has one. OverwritePrompt asks
        /// before replacing an existing file, and CheckPathExists rejects folders that do not
        /// exist.
        /// </summary>
        public void SaveAs_Excuted(object sender, ExecutedRoutedEventArgs e)//名前を付けて保存
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog()
            {
                Title = "名前を付けて保存",
                InitialDirectory = @Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                FileName = "*.bpl",
                Filter = "BPLファイル|*.bpl|すべてのファイル|*.*",
                FilterIndex = 1,
                RestoreDirectory = true,
                CreatePrompt = false,
                OverwritePrompt = true,
                CheckPathExists = true
            };
            if (saveFileDialog1.ShowDialog() == true)
            {
                if (bplot_data.Changed_bplot_str)
                {
                    bplot_data.Update_bplot_str();
                }
                bplot_data.Bplot_file_path = saveFileDialog1.FileName;
                bplot_data.Save_bplot_str();
                setup();
                bplot_data.parse(editorCanvas);
                bplot_data.draw();
            }
        }
        /// <summary>
        /// Save used by the unsaved-changes prompts. It follows the same steps as Save_Excuted but
        /// reports the outcome: false only when the Tmp_flag save dialog is cancelled, true once
        /// the document is saved. Callers use this to abort their new, open or close action.
        /// </summary>
        public bool SaveAs_Excuted()
        {
            if (bplot_data.Tmp_flag)
            {
                SaveFileDialog saveFileDialog1 = new SaveFileDialog()
                {
                    Title = "名前を付けて保存",
                    InitialDirectory = @Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                    FileName = "*.bpl",
                    Filter = "BPLファイル|*.bpl|すべてのファイル|*.*",
                    FilterIndex = 1,
                    RestoreDirectory = true
                };
                if (saveFileDialog1.ShowDialog() == true)
                {
                    if (bplot_data.Changed_bplot_str)
                    {
                        bplot_data.Update_bplot_str();
                    }
                    bplot_data.Bplot_file_path = saveFileDialog1.FileName;
                    bplot_data.Save_bplot_str();
                    setup();
                    bplot_data.parse(editorCanvas);
                    bplot_data.draw();
                    return true;
                }
                return false;
            }
            else
            {
                if (bplot_data.Changed_bplot_str)
                {
                    bplot_data.Update_bplot_str();
                }
                bplot_data.Save_bplot_str();
                setup();
                bplot_data.parse(editorCanvas);
                bplot_data.draw();
                return true;
            }

        }
        /// <summary>
        /// Writes pending edits and rebuilds the editor canvas from fresh postscript. It then runs
        /// Create_out_file and, when that exits with 0, shows PrintWindow modally, centered over
        /// this window, with Out_path.
        /// </summary>
        public void Print_Excuted(object sender, ExecutedRoutedEventArgs e)//印刷
        {
            if (bplot_data.Changed_bplot_str)//データの更新
            {
                bplot_data.Update_bplot_str();
                bplot_data.Write_bplot_str();
            }
            // Clearing all canvas children also takes the grid lines off the canvas, although
            // their Line objects stay in the gridline list.
            editorCanvas.Children.Clear();
            if (BplotConnect.Create_postscript_file(bplot_data.Bplot_path).ExitCode == 0)
            {
                new BplotEditor(editorCanvas, bplot_data.Ps_path);
                bplot_data.parse(editorCanvas);
                bplot_data.draw();
            }
            if (BplotConnect.Create_out_file(bplot_data.Bplot_path).ExitCode == 0)
            {
                PrintWindow p = new PrintWindow(bplot_data.Out_path);
                p.Owner = this;
                p.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                p.ShowDialog();
            }

        }
        /// <summary>
        /// Decides whether the window may close by setting e.Cancel. Without differences reported
        /// by Compare_file it closes. Otherwise Yes closes only after a completed save, No closes
        /// without saving, and Cancel or a dismissed box (None) keeps the window open.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (bplot_data.Changed_bplot_str)
            {
                bplot_data.Update_bplot_str();
            }
            if (bplot_data.Compare_file())
            {
                e.Cancel = false;
            }
            else
            {
                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("Do you want to save the changes?",
                WpfApp2.Properties.Settings.Default.EXENAME, System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.None, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    if (SaveAs_Excuted())
                    {
                        e.Cancel = false;
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
                else if (result == System.Windows.Forms.DialogResult.No)
                {
                    e.Cancel = false;
                }
                else if (result == System.Windows.Forms.DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
                else if (result == System.Windows.Forms.DialogResult.None)
                {
                    e.Cancel = true;
                }
            }

        }
        /// <summary>
        /// Ctrl plus wheel zooms the preview tab by 0.1 per event; any positive or negative Delta
        /// counts as one step. The Slider coerces Value into Minimum to Maximum, so a step from
        /// just inside a limit ends at that limit.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            int selectedIndex = tabControl.SelectedIndex;
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                if (selectedIndex == 1)
                {
                    if (e.Delta > 0)
                    {
                        if (sliderzoom.Value < sliderzoom.Maximum)
                        {
                            sliderzoom.Value += 0.1;
                        }
                    }
                    else if (e.Delta < 0)
                    {
                        if (sliderzoom.Value > sliderzoom.Minimum)
                        {
                            sliderzoom.Value -= 0.1;
                        }
                    }
                }
                // The event is marked handled whenever Ctrl is down, on any tab, so the
                // ScrollViewer does not also scroll.
                e.Handled = true;
            }
        }
        /// <summary>
        /// Deletion is soft. Selected objects are hidden and flagged deleted but stay in elements
        /// and figures, and later loops skip them by testing deleted. Figures also hide their
        /// ellipses and line lists along with shapes and bounds.
        /// </summary>
        private void btn_delete_Click(object sender, RoutedEventArgs e)//オブジェクトを削除するボタン
        {
            foreach (var s in bplot_data.elements.Where(el => el.selected == true))
            {
                s.shapes.ForEach(s => s.Visibility = Visibility.Hidden);
                s.bounds.Visibility = Visibility.Hidden;
                s.deleted = true;
                bplot_data.Changed_bplot_str = true;
            }
            foreach (var s in bplot_data.figures.Where(f => f.selected == true))
            {
                s.ellipses.ForEach(fi => fi.Visibility = Visibility.Hidden);
                s.line.ForEach(fi => fi.Visibility = Visibility.Hidden);
                s.shapes.ForEach(fi => fi.Visibility = Visibility.Hidden);
                s.bounds.Visibility = Visibility.Hidden;
                s.deleted = true;
                bplot_data.Changed_bplot_str = true;
            }
        }
        /// <summary>
        /// Back and Delete soft-delete the selection exactly like btn_delete_Click. Arrow keys move
        /// every selected element and figure by one unit per key event, for example Left calls
        /// move(-1, 0), and unlike mouse dragging they ignore canMove. As a Preview handler it runs
        /// before focused controls see the key.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (bplot_data is null)
            {
                return;
            }
            switch (e.Key)
            {
                case Key.Back:
                case Key.Delete:
                    foreach (var s in bplot_data.elements.Where(el => el.selected == true))
                    {
                        s.shapes.ForEach(s => s.Visibility = Visibility.Hidden);
                        s.bounds.Visibility = Visibility.Hidden;
                        s.deleted = true;
                        bplot_data.Changed_bplot_str = true;
                    }
                    foreach (var s in bplot_data.figures.Where(f => f.selected == true))
                    {
                        s.ellipses.ForEach(fi => fi.Visibility = Visibility.Hidden);
                        s.line.ForEach(fi => fi.Visibility = Visibility.Hidden);
                        s.shapes.ForEach(fi => fi.Visibility = Visibility.Hidden);
                        s.bounds.Visibility = Visibility.Hidden;
                        s.deleted = true;
                        bplot_data.Changed_bplot_str = true;
                    }
                    break;
                case Key.Left:
                    foreach (var s in bplot_data.elements.Where(el => el.selected == true))
                    {
                        s.move(-1, 0);
                        bplot_data.Changed_bplot_str = true;
                    }
                    foreach (var s in bplot_data.figures.Where(f => f.selected == true))
                    {
                        s.move(-1, 0);
                        bplot_data.Changed_bplot_str = true;
                    }
                    break;
                case Key.Right:
                    foreach (var s in bplot_data.elements.Where(el => el.selected == true))
                    {
                        s.move(1, 0);
                        bplot_data.Changed_bplot_str = true;
                    }
                    foreach (var s in bplot_data.figures.Where(f => f.selected == true))
                    {
                        s.move(1, 0);
                        bplot_data.Changed_bplot_str = true;
                    }
                    break;
                case Key.Up:
                    foreach (var s in bplot_data.elements.Where(el => el.selected == true))
                    {
                        s.move(0, -1);
                        bplot_data.Changed_bplot_str = true;
                    }
                    foreach (var s in bplot_data.figures.Where(f => f.selected == true))
                    {
                        s.move(0, -1);
                        bplot_data.Changed_bplot_str = true;
                    }
                    break;
                case Key.Down:
                    foreach (var s in bplot_data.elements.Where(el => el.selected == true))
                    {
                        s.move(0, 1);
                        bplot_data.Changed_bplot_str = true;
                    }
                    foreach (var s in bplot_data.figures.Where(f => f.selected == true))
                    {
                        s.move(0, 1);
                        bplot_data.Changed_bplot_str = true;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Runs when a tool radio button is checked. It clears the selection of every object not
        /// deleted and closes the braille window unless the select or braille tool is the one now
        /// checked.
        /// </summary>
        private void radiobtn_Checked(object sender, RoutedEventArgs e)
        {
            foreach (var s in bplot_data.elements)
            {
                if (!s.deleted)
                {
                    s.selected = false;
                }
            }
            foreach (var s in bplot_data.figures)
            {
                if (!s.deleted)
                {
                    s.selected = false;
                }
            }
            if (!btn_select.IsChecked.Value)
            {
                if (!btn_braille.IsChecked.Value && window is not null)
                {
                    window.Close();
                    window.InitializeComponent();
                }
            }
        }
        /// <summary>
        /// Shows or hides the dashed grid with the same geometry as the editor branch of
        /// Tab_changed. Old lines are removed first, so repeated clicks never stack grids.
        /// </summary>
        private void checkbox_gridline_Click(object sender, RoutedEventArgs e)
        {
            if (checkbox_gridline.IsChecked.Value)
            {
                gridline.ForEach(l => editorCanvas.Children.Remove(l));
                gridline.Clear();

                for (int i = 0; i < 40; i++)
                {
                    Line l = new Line();
                    l.Stroke = Brushes.Black;
                    l.StrokeDashArray = new DoubleCollection() { 2, 2 };
                    l.StrokeThickness = 0.25;
                    l.X1 = 4 + 14.7 * i;
                    l.Y1 = 68;
                    l.X2 = 4 + 14.7 * i;
                    l.Y2 = 774;
                    gridline.Add(l);
                }
                for (int i = 3; i < 27; i++)
                {
                    Line l = new Line();
                    l.Stroke = Brushes.Black;
                    l.StrokeDashArray = new DoubleCollection() { 2, 2 };
                    l.StrokeThickness = 0.25;
                    l.X1 = 5;
                    l.Y1 = 67 + 29.58 * (i - 3);
                    l.X2 = 591;
                    l.Y2 = 67 + 29.58 * (i - 3);
                    gridline.Add(l);
                }
                gridline.ForEach(l => editorCanvas.Children.Add(l));
            }
            else
            {
                gridline.ForEach(l => editorCanvas.Children.Remove(l));
                gridline.Clear();
            }
        }
        /// <summary>
        /// Opens a fresh modeless BrailleWindow owned by and centered over this window. Any
        /// existing instance is closed and replaced rather than reused.
        /// </summary>
        private void btn_braille_Click(object sender, RoutedEventArgs e)
        {
            if (window is null)
            {
                window = new BrailleWindow();
            }
            else if (window is not null)
            {
                window.Close();
                window.InitializeComponent();
                window = new BrailleWindow();
            }
            window.Owner = this;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.Show();
            //点字出力ボタンを押したら描画のときに選択されているオブジェクトの選択の解除をする
            foreach (var s in bplot_data.elements)
            {
                if (!s.deleted)
                {
                    s.selected = false;
                }
            }
            foreach (var s in bplot_data.figures)
            {
                if (!s.deleted)
                {
                    s.selected = false;
                }
            }
        }
        #endregion

        //----------------------------エディタ-----------------------------------
        #region エディタ
        private void editorCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Starts a gesture. It reads dot size and pitch and records the press point, then
            // either sets the sentinel for a press outside the drawing area or, by checked tool,
            // creates a preview shape or begins selection. int.Parse and double.Parse read the
            // SelectedItem text, so it must be a plain number or a FormatException is thrown.
            dotsize = int.Parse(combobox_dotsize.SelectedItem.ToString());
            pitch = double.Parse(combobox_pitch.SelectedItem.ToString());

            // mouse_position and prev both start at the press point. MouseMove then advances
            // mouse_position while prev stays fixed for the whole drag.
            mouse_position = e.GetPosition(editorCanvas);

            prev = mouse_position;

            //作図用のキャンバスの領域内ではない時は描画しないようにした
            if (mouse_position.X < 5 || mouse_position.X > editorCanvas.Width - 5 || mouse_position.Y < 68 || mouse_position.Y > editorCanvas.Height - 68)
            {
                // The drawing area is X 5 to Width − 5 and Y 68 to Height − 68, the same bounds
                // MouseMove clamps to. The sentinel makes MouseMove and MouseUp ignore this press.
                prev = new System.Windows.Point(-1, -1);
            }
            else
            {
                // Any drawing tool clears the current selection on press. In select mode the
                // selection survives so it can be moved or resized.
                if ((bool)!btn_select.IsChecked)
                {
                    foreach (var s in bplot_data.elements)
                    {
                        if (!s.deleted)
                        {
                            s.selected = false;
                        }
                    }
                    foreach (var s in bplot_data.figures)
                    {
                        if (!s.deleted)
                        {
                            s.selected = false;
                        }
                    }
                }
                //折れ線の処理
                if (e.ClickCount == 2 && drawing)
                {
                    // A double click while a polyline is in progress finishes it instead of adding
                    // a vertex; the first press of the pair has already added its point. With two
                    // or more vertices the polyline goes to add_Cline and the rubber segment is
                    // removed. drawing is cleared in both cases.
                    if ((bool)btn_cline.IsChecked)
                    {
                        if (polyline.Points.Count() > 1)
                        {
                            bplot_data.add_Cline(polyline, editorCanvas, dotsize, pitch);
                            editorCanvas.Children.Remove(line);
                            bplot_data.Changed_bplot_str = true;
                        }
                        drawing = false;
                        return;
                    }
                }

                // Straight-line preview with round caps; MouseMove sets its end points.
                if ((bool)btn_line.IsChecked)//直線ボタンにチェックが入っている
                {
                    line = new Line();
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = dotsize + 0.5;
                    line.StrokeStartLineCap = PenLineCap.Round;
                    line.StrokeEndLineCap = PenLineCap.Round;
                    editorCanvas.Children.Add(line);
                }
                else if ((bool)btn_cline.IsChecked)//折れ線ボタンにチェックが入っている
                {
                    // The first click of a polyline creates the rubber segment and the polyline.
                    // Every press, including the first, then appends the press point as a vertex.
                    if (!drawing)
                    {
                        line = new Line();

                        polyline = new Polyline();
                        polyline.Stroke = Brushes.Black;
                        polyline.StrokeThickness = dotsize + 0.5;

                        line.Stroke = Brushes.Black;
                        line.StrokeThickness = dotsize + 0.5;

                        editorCanvas.Children.Add(line);
                        editorCanvas.Children.Add(polyline);
                        drawing = true;
                    }
                    polyline.Points.Add(new System.Windows.Point(prev.X, prev.Y));
                }
                else if ((bool)btn_plot.IsChecked)//打点ボタンにチェックが入っている
                {
                    // A plot dot is a filled circle of diameter dotsize + 2 centered on the press
                    // point. For example, dotsize 2 gives a 4-unit dot with Left = X − 2.
                    ellipse = new Ellipse();
                    ellipse.Fill = Brushes.Black;
                    ellipse.Width = dotsize + 2;
                    ellipse.Height = dotsize + 2;
                    Canvas.SetLeft(ellipse, prev.X - ellipse.Width / 2);
                    Canvas.SetTop(ellipse, prev.Y - ellipse.Height / 2);
                    editorCanvas.Children.Add(ellipse);
                }
                else if ((bool)btn_circle.IsChecked)//円ボタンにチェックが入っている
                {
                    // Circle, rectangle and polygon previews start without size or points;
                    // MouseMove gives them shape.
                    ellipse = new Ellipse();
                    ellipse.Stroke = Brushes.Black;
                    ellipse.StrokeThickness = dotsize + 0.5;
                    editorCanvas.Children.Add(ellipse);
                }
                else if ((bool)btn_rectangle.IsChecked)//矩形ボタンにチェックが入っている
                {
                    rect = new Rectangle();
                    rect.Stroke = Brushes.Black;
                    rect.StrokeThickness = dotsize + 0.5;
                    editorCanvas.Children.Add(rect);
                }
                else if ((bool)btn_diamond.IsChecked ||
                    (bool)btn_triangle.IsChecked ||
                    (bool)btn_pentagon.IsChecked ||
                    (bool)btn_hexagon.IsChecked)//菱形ボタン，三角ボタン，五角ボタン，六角ボタンにチェックが入っている
                {
                    polygon = new Polygon();
                    polygon.Stroke = Brushes.Black;
                    polygon.StrokeThickness = dotsize + 0.5;
                    editorCanvas.Children.Add(polygon);
                }
                else if ((bool)btn_select.IsChecked)//選択ボタンにチェックが入っている
                {
                    // If the press lands on a corner handle of a selected object, direction
                    // records it for resizing. With several selected objects the last one tested
                    // decides, with figures tested after elements.
                    foreach (var el in bplot_data.elements.Where(el => el.selected == true))
                    {
                        direction = el.get_in_corner(prev.X, prev.Y);
                    }
                    foreach (var fi in bplot_data.figures.Where(fi => fi.selected == true))
                    {
                        direction = fi.get_in_corner(prev.X, prev.Y);
                    }
                    // Not on a handle. With a group selected (select > 1), a press inside any
                    // object while any object is selected returns and keeps the group for moving.
                    // A press on empty space hides all bounds and resets select to 0.
                    if (direction <= 0)
                    {
                        if (select > 1)
                        {
                            foreach (var el in bplot_data.elements.Where(el => el.is_contain(prev.X, prev.Y)))
                            {
                                foreach (var el2 in bplot_data.elements.Where(el2 => el2.selected))
                                {
                                    selecting = false;
                                    return;
                                }
                            }
                            foreach (var fi in bplot_data.figures.Where(fi => fi.is_contain(prev.X, prev.Y)))
                            {
                                foreach (var fi2 in bplot_data.figures.Where(fi2 => fi2.selected))
                                {
                                    selecting = false;
                                    return;
                                }
                            }
                            bplot_data.elements.ToList().ForEach(el => el.hide_bounds());
                            bplot_data.figures.ToList().ForEach(fi => fi.hide_bounds());
                            select = 0;
                        }
                        else
                        {
                            // Single or no selection, so bounds are hidden. For each element under
                            // the press, the inner loop returns as soon as any element is already
                            // selected. Clicking while an element is selected therefore keeps that
                            // selection, and otherwise only the first containing element in
                            // collection order becomes selected. Figures follow the same rule,
                            // checked only against other figures.
                            bplot_data.elements.ToList().ForEach(el => el.hide_bounds());
                            bplot_data.figures.ToList().ForEach(fi => fi.hide_bounds());
                            foreach (var el in bplot_data.elements.Where(el => el.is_contain(prev.X, prev.Y)))
                            {
                                foreach (var el2 in bplot_data.elements.Where(el2 => el2.selected))
                                {
                                    return;
                                }
                                if (!el.deleted)
                                {
                                    el.selected = true;
                                    select = 1;
                                }
                            }
                            foreach (var fi in bplot_data.figures.Where(fi => fi.is_contain(prev.X, prev.Y)))
                            {
                                foreach (var fi2 in bplot_data.figures.Where(fi2 => fi2.selected))
                                {
                                    return;
                                }
                                if (!fi.deleted)
                                {
                                    fi.selected = true;
                                    select = 1;
                                }
                            }
                        }
                    }
                    //選択されていない場合描画領域の設定をする
                    if (bplot_data.elements.All(el => el.selected == false))
                    {
                        // Nothing selected after the click, so a gray dashed marquee starts a
                        // rubber-band selection. A leftover marquee is recognised because its
                        // Stroke is not the shared Brushes.Black instance that drawn rectangles
                        // use, and only such a rectangle is removed from the canvas.
                        if (bplot_data.figures.All(fi => fi.selected == false))
                        {
                            if (rect is not null && rect.Stroke != Brushes.Black)
                            {
                                editorCanvas.Children.Remove(rect);
                            }
                            rect = new Rectangle();
                            rect.Stroke = Brushes.Gray;
                            rect.StrokeThickness = 1.5;
                            rect.StrokeDashArray = new DoubleCollection() { 2, 2 };
                            editorCanvas.Children.Add(rect);
                            selecting = true;
                            select = 0;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Without a drag (prev negative) it only updates the polyline rubber segment or the cursor
        /// shape. During a drag it clamps the pointer to the drawing area and reshapes the preview
        /// for the checked tool, or selects, resizes or moves in select mode. mouse_position is
        /// updated at the end, so move deltas are measured between consecutive events.
        /// </summary>
        private void editorCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            var pos = e.GetPosition(editorCanvas);
            if (prev.X < 0 && prev.Y < 0)
            {
                if ((bool)btn_cline.IsChecked)
                {
                    if (drawing)
                    {
                        //マウスカーソルの上に前回の終点から繋がる直線を作成した
                        line.X1 = polyline.Points.Last().X;
                        // The rubber segment runs from the last polyline vertex to the clamped
                        // pointer. This works between clicks because MouseUp resets prev to the
                        // sentinel after every press.
                        line.Y1 = polyline.Points.Last().Y;
                        if (pos.X < 5)
                        {
                            pos.X = 5;
                        }
                        if (pos.X > editorCanvas.Width - 5)
                        {
                            pos.X = this.editorCanvas.Width - 5;
                        }
                        if (pos.Y < 68)
                        {
                            pos.Y = 68;
                        }
                        if (pos.Y > editorCanvas.Height - 68)
                        {
                            pos.Y = editorCanvas.Height - 68;
                        }
                        line.X2 = pos.X;
                        line.Y2 = pos.Y;
                    }
                }
                else//エディターの操作
                {
                    // The cursor override is cleared first, then each matching test sets it in
                    // turn, so a corner hit, tested last, wins over the move cursor.
                    Mouse.OverrideCursor = null;
                    //選択されていればオブジェクトの移動カーソルをマウスのカーソルの上に表示するようにした
                    foreach (var el in bplot_data.elements.Where(el => (el.selected == true && el.is_contain(pos.X, pos.Y))))
                    {
                        Mouse.OverrideCursor = Cursors.SizeAll;
                    }
                    foreach (var fi in bplot_data.figures.Where(fi => (fi.selected == true && fi.is_contain(pos.X, pos.Y))))
                    {
                        Mouse.OverrideCursor = Cursors.SizeAll;
                    }

                    //選択されていればオブジェクトの大きさを変更できるカーソルをマウスのカーソルの上に表示するようにした
                    foreach (var el in bplot_data.elements.Where(el => el.selected == true && el.canChangeSize))
                    {
                        // This local direction is separate from the field, so hovering never
                        // changes the pending resize corner. Corners 1 and 3 share the NW–SE
                        // cursor and corners 2 and 4 the NE–SW one; other values leave the cursor
                        // unchanged.
                        int direction = el.get_in_corner(pos.X, pos.Y);
                        switch (direction)
                        {
                            case 1:
                                Mouse.OverrideCursor = Cursors.SizeNWSE;
                                break;
                            case 2:
                                Mouse.OverrideCursor = Cursors.SizeNESW;
                                break;
                            case 3:
                                Mouse.OverrideCursor = Cursors.SizeNWSE;
                                break;
                            case 4:
                                Mouse.OverrideCursor = Cursors.SizeNESW;
                                break;
                            default:
                                break;
                        }
                    }
                    foreach (var fi in bplot_data.figures.Where(fi => fi.selected == true && fi.canChangeSize))
                    {
                        int direction = fi.get_in_corner(pos.X, pos.Y);
                        switch (direction)
                        {
                            case 1:
                                Mouse.OverrideCursor = Cursors.SizeNWSE;
                                break;
                            case 2:
                                Mouse.OverrideCursor = Cursors.SizeNESW;
                                break;
                            case 3:
                                Mouse.OverrideCursor = Cursors.SizeNWSE;
                                break;
                            case 4:
                                Mouse.OverrideCursor = Cursors.SizeNESW;
                                break;
                            default:
                                break;
                        }
                    }
                }
                return;
            }
            else
            {
                // Clamping keeps previews inside X 5 to Width − 5 and Y 68 to Height − 68. For
                // example, with Width 600 a pointer at x 620 is treated as 595.
                if (pos.X < 5)
                {
                    pos.X = 5;
                }
                if (pos.X > editorCanvas.Width - 5)
                {
                    pos.X = editorCanvas.Width - 5;
                }
                if (pos.Y < 68)
                {
                    pos.Y = 68;
                }
                if (pos.Y > editorCanvas.Height - 68)
                {
                    pos.Y = editorCanvas.Height - 68;
                }
                if ((bool)btn_line.IsChecked)//直線が選択されている状態で押されるとき
                {
                    line.X1 = prev.X;
                    line.Y1 = prev.Y;
                    // Shift keeps only the larger offset, giving a horizontal or vertical line,
                    // and a tie gives horizontal. For example, press (100,100) and pointer
                    // (130,180) give 30 < 80, so the end is (100,180). The test is equality, so
                    // Shift combined with another modifier draws freely.
                    if (Keyboard.Modifiers == ModifierKeys.Shift)// Shiftキーが押されている場合
                    {
                        if (System.Math.Abs(pos.X - prev.X) < System.Math.Abs(pos.Y - prev.Y))// X方向間隔 < Y方向間隔の場合
                        {
                            line.X2 = prev.X;
                            line.Y2 = pos.Y;
                        }
                        else  // X方向間隔 > Y方向間隔の場合
                        {
                            line.X2 = pos.X;
                            line.Y2 = prev.Y;
                        }
                    }
                    else // Shiftキーが押されていない場合
                    {
                        line.X2 = pos.X;
                        line.Y2 = pos.Y;
                    }
                }
                else if ((bool)btn_plot.IsChecked)//打点が選択されている状態で押されるとき
                {
                    // The dot follows the pointer while the button is held.
                    Canvas.SetLeft(ellipse, pos.X - ellipse.Width / 2);
                    Canvas.SetTop(ellipse, pos.Y - ellipse.Height / 2);
                }
                else if ((bool)btn_circle.IsChecked)//円が選択されている状態で押されるとき
                {
                    // Shift sets both sides to the smaller offset, giving a circle. Left and Top
                    // come from whichever of press and pointer is smaller, so dragging in any
                    // direction keeps the press point as one corner of the box. For example, press
                    // (200,200) and pointer (150,260) give xd 50 and yd 60, or 50 by 50 with
                    // Shift, at Left 150 and Top 200.
                    double xd = System.Math.Abs(pos.X - prev.X);
                    double yd = System.Math.Abs(pos.Y - prev.Y);
                    if (Keyboard.Modifiers == ModifierKeys.Shift)// Shiftキーが押されている場合
                    {
                        if (xd < yd)// X方向間隔 < Y方向間隔の場合
                        {
                            yd = xd;
                        }
                        else // X方向間隔 > Y方向間隔の場合
                        {
                            xd = yd;
                        }
                    }
                    ellipse.Width = xd;
                    ellipse.Height = yd;
                    Canvas.SetLeft(ellipse, prev.X < pos.X ? prev.X : prev.X - xd);
                    Canvas.SetTop(ellipse, prev.Y < pos.Y ? prev.Y : prev.Y - yd);
                }
                else if ((bool)btn_rectangle.IsChecked)//矩形が選択されている状態で押されるとき
                {
                    // Same sizing, Shift and anchoring rules as the circle, applied to the
                    // rectangle.
                    double xd = System.Math.Abs(pos.X - prev.X);
                    double yd = System.Math.Abs(pos.Y - prev.Y);
                    if (Keyboard.Modifiers == ModifierKeys.Shift)// Shiftキーが押されている場合
                    {
                        if (xd < yd)// X方向間隔 < Y方向間隔の場合
                        {
                            yd = xd;
                        }
                        else // X方向間隔 > Y方向間隔の場合
                        {
                            xd = yd;
                        }
                    }
                    rect.Width = xd;
                    rect.Height = yd;
                    Canvas.SetLeft(rect, prev.X < pos.X ? prev.X : prev.X - xd);
                    Canvas.SetTop(rect, prev.Y < pos.Y ? prev.Y : prev.Y - yd);
                }
                else if ((bool)btn_diamond.IsChecked)//菱形が選択されている状態で押されるとき
                {
                    // The vertices are, in order, the top, left, bottom and right midpoints of the
                    // xd × yd box anchored at the press point; MouseUp relies on this order. For
                    // example, press (100,100) and pointer (140,160) give top (120,100), left
                    // (100,130), bottom (120,160) and right (140,130).
                    double xd = System.Math.Abs(pos.X - prev.X);
                    double yd = System.Math.Abs(pos.Y - prev.Y);
                    if (Keyboard.Modifiers == ModifierKeys.Shift)// Shiftキーが押されている場合
                    {
                        if (xd < yd)// X方向間隔 < Y方向間隔の場合
                        {
                            yd = xd;
                        }
                        else // X方向間隔 > Y方向間隔の場合
                        {
                            xd = yd;
                        }
                    }
                    {
                        polygon.Points.Clear();
                        double center_x = prev.X + (prev.X <= pos.X ? xd / 2 : -xd / 2);
                        double center_y = prev.Y + (prev.Y <= pos.Y ? yd / 2 : -yd / 2);
                        double p1x = center_x;
                        double p1y = prev.Y + (prev.Y <= pos.Y ? 0 : -yd);
                        polygon.Points.Add(new System.Windows.Point(p1x, p1y));//上

                        polygon.Points.Add(new System.Windows.Point(prev.X + (prev.X <= pos.X ? 0 : -xd), center_y));//左

                        double p2x = center_x;
                        double p2y = prev.Y + (prev.Y <= pos.Y ? yd : 0);
                        polygon.Points.Add(new System.Windows.Point(p2x, p2y));//下

                        polygon.Points.Add(new System.Windows.Point(prev.X + (prev.X <= pos.X ? xd : 0), prev.Y + (prev.Y <= pos.Y ? yd / 2 : -yd / 2)));
                    }
                }
                else if ((bool)btn_triangle.IsChecked)//三角形が選択されている状態で押されるとき
                {
                    {
                        // The triangle is always equilateral and sized from the limiting offset. A
                        // narrow drag sets height = width / 2 × tan 60°, otherwise width = 2 ×
                        // height × tan 30°; for example, xd 100 and yd 200 give yd 86.6. The base
                        // is at the bottom and the apex at the top whichever way the drag goes.
                        double xd = System.Math.Abs(pos.X - prev.X);
                        double yd = System.Math.Abs(pos.Y - prev.Y);
                        if (xd < yd)
                        {
                            yd = xd / 2 * System.Math.Tan(System.Math.PI / 3);
                        }
                        else
                        {
                            xd = yd * System.Math.Tan(System.Math.PI / 6) * 2;
                        }
                        polygon.Points.Clear();
                        double p1x = prev.X;
                        double p1y = prev.Y + (prev.Y <= pos.Y ? yd : 0);
                        double p2x = prev.X + (prev.X <= pos.X ? xd / 2 : -xd / 2);
                        polygon.Points.Add(new System.Windows.Point(p1x, p1y));
                        polygon.Points.Add(new System.Windows.Point(prev.X <= pos.X ? p1x + xd : p1x - xd, p1y));
                        polygon.Points.Add(new System.Windows.Point(p2x, prev.Y <= pos.Y ? prev.Y : prev.Y - yd));
                    }
                }
                else if ((bool)btn_pentagon.IsChecked)//五角形が選択されている状態で押されるとき
                {
                    // The formulas treat r as the edge length of a regular pentagon, with width =
                    // 2r·cos 36° and height = r/2·√(5 + 2√5) ≈ 1.539r. The limiting offset decides
                    // r. For example, xd 100 and yd 200 give r = 50 / 0.809 ≈ 61.8 and a new yd ≈
                    // 95.1.
                    int n = 5; // 頂点数
                    double xd = System.Math.Abs(pos.X - prev.X);
                    double yd = System.Math.Abs(pos.Y - prev.Y);
                    double r;
                    if (xd < yd)
                    {
                        r = xd / 2 / System.Math.Cos(2 * System.Math.PI / 10);
                        yd = r / 2 * System.Math.Sqrt(5 + 2 * System.Math.Sqrt(5));
                    }
                    else
                    {
                        r = yd * 2 / System.Math.Sqrt(5 + 2 * System.Math.Sqrt(5));
                        xd = r * System.Math.Cos(2 * System.Math.PI / 10) * 2;
                    }
                    polygon.Points.Clear();

                    // The first vertex is the leftmost one, at x = prev.X. For a downward drag it
                    // lies r·sin 36° below the top edge, written as xd/2·tan 36°; for an upward
                    // drag it lies r·cos 18° above the bottom edge at prev.Y.
                    double X = prev.X;
                    double Y = prev.Y + (prev.Y <= pos.Y ? xd / 2 * System.Math.Tan(2 * System.Math.PI / 10) : -r * System.Math.Cos(System.Math.PI / 10)); // 初期座標
                    // offset = r/2·tan 54° is the distance from the center to an edge, so the
                    // center sits offset above the bottom edge. The other four vertices are the
                    // first one rotated about that center.
                    double offset = r / 2 * System.Math.Tan(3 * System.Math.PI / 10);

                    double cxx = prev.X + (prev.X <= pos.X ? xd / 2 : -xd / 2);
                    double cyy = prev.Y + (prev.Y <= pos.Y ? yd - offset : -offset); // 中心座標
                    polygon.Points.Add(new System.Windows.Point(X, Y));
                    double angle = 2 * System.Math.PI / n;
                    // Standard 2-D rotation by multiples of 72° about (cxx, cyy). With y pointing
                    // down, positive angles turn clockwise on screen.
                    for (int i = 1; i < n; i++)
                    {
                        double x2 = ((X - cxx) * System.Math.Cos(angle * i) - (Y - cyy) * System.Math.Sin(angle * i) + cxx);
                        double y2 = ((X - cxx) * System.Math.Sin(angle * i) + (Y - cyy) * System.Math.Cos(angle * i) + cyy);
                        polygon.Points.Add(new System.Windows.Point(x2, y2));
                    }
                }
                else if ((bool)btn_hexagon.IsChecked)//六角形が選択されている状態で押されるとき
                {
                    // A pointy-topped hexagon, with height yd from vertex to vertex and width xd =
                    // √3/2·yd. The limiting offset sets the other one; for example, xd 100 and yd
                    // 300 give yd ≈ 115.5.
                    int n = 6; // 頂点数
                    double xd = System.Math.Abs(pos.X - prev.X);
                    double yd = System.Math.Abs(pos.Y - prev.Y);
                    if (xd < yd)
                    {
                        yd = 2 / System.Math.Sqrt(3) * xd;
                    }
                    else
                    {
                        xd = System.Math.Sqrt(3) * yd / 2;
                    }
                    polygon.Points.Clear();
                    // (centerX, centerY) is the vertex farthest from the press point vertically,
                    // the bottom one for a downward drag, while (cx, cy) is the middle of the box.
                    // The other five vertices are that vertex rotated in 60° steps about (cx, cy).
                    double centerX = prev.X + (prev.X <= pos.X ? xd / 2 : -xd / 2);
                    double centerY = prev.Y + (prev.Y <= pos.Y ? yd : -yd);

                    double X = centerX;
                    double Y = centerY; // 初期座標
                    double cx = centerX;
                    double cy = prev.Y + (prev.Y <= pos.Y ? yd / 2 : -yd / 2); // 中心座標

                    polygon.Points.Add(new System.Windows.Point(centerX, centerY));

                    double angle = 2 * System.Math.PI / n; // 回転角度
                    for (int i = 1; i < n; i++)
                    {
                        // 回転変換
                        double x2 = ((X - cx) * System.Math.Cos(angle * i) - (Y - cy) * System.Math.Sin(angle * i) + cx);
                        double y2 = ((X - cx) * System.Math.Sin(angle * i) + (Y - cy) * System.Math.Cos(angle * i) + cy);
                        polygon.Points.Add(new System.Windows.Point(x2, y2));
                    }
                }
                else if ((bool)btn_select.IsChecked)//選択ボタンが選択されている状態で押されるとき
                {
                    // While dragged, the marquee is sized like the rectangle tool. Its area is
                    // then sampled every 3 units from Left to Left + xd and Top to Top + yd, and
                    // each sample selects the non-deleted objects containing it; for example, Left
                    // 10 and xd 7 sample x 10, 13 and 16. Objects are only added during the drag,
                    // so shrinking the marquee keeps earlier hits. An object containing none of
                    // the samples stays unselected.
                    if (selecting)
                    {
                        double xd = System.Math.Abs(pos.X - prev.X);
                        double yd = System.Math.Abs(pos.Y - prev.Y);
                        rect.Width = xd;
                        rect.Height = yd;
                        Canvas.SetLeft(rect, prev.X < pos.X ? prev.X : prev.X - xd);
                        Canvas.SetTop(rect, prev.Y < pos.Y ? prev.Y : prev.Y - yd);
                        bplot_data.elements.ToList().ForEach(el => el.hide_bounds());
                        bplot_data.figures.ToList().ForEach(fi => fi.hide_bounds());
                        for (int i = (int)Canvas.GetLeft(rect); i <= (int)Canvas.GetLeft(rect) + (int)xd; i += 3)
                        {
                            for (int j = (int)Canvas.GetTop(rect); j <= (int)Canvas.GetTop(rect) + (int)yd; j += 3)
                            {
                                foreach (var el in bplot_data.elements.Where(el => el.is_contain(i, j)))
                                {
                                    if (!el.selected)
                                    {
                                        if (!el.deleted)
                                        {
                                            el.selected = true;
                                        }
                                    }
                                }
                                foreach (var fi in bplot_data.figures.Where(fi => fi.is_contain(i, j)))
                                {
                                    if (!fi.selected)
                                    {
                                        if (!fi.deleted)
                                        {
                                            fi.selected = true;
                                        }

                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (bplot_data.elements.Any(el => el.selected) || bplot_data.figures.Any(fi => fi.selected))
                        {
                            // Resizing needs a corner recorded at press time and exactly one
                            // selected object. Each Change_Scale result replaces direction for
                            // later events.
                            if (direction > 0 && select == 1)
                            {
                                foreach (var el in bplot_data.elements.Where(el => el.selected == true && el.canChangeSize))
                                {
                                    direction = el.Change_Scale(direction, pos);
                                    bplot_data.Changed_bplot_str = true;
                                }
                                foreach (var fi in bplot_data.figures.Where(fi => fi.selected == true && fi.canChangeSize))
                                {
                                    direction = fi.Change_Scale(direction, pos);
                                    bplot_data.Changed_bplot_str = true;
                                }
                            }
                            else
                            {
                                // Move delta since the previous MouseMove. move receives it
                                // truncated toward zero, so 2.7 becomes 2.
                                double xd = pos.X - mouse_position.X, yd = pos.Y - mouse_position.Y;
                                foreach (var el in bplot_data.elements.Where(el => el.selected == true))
                                {
                                    if (typeof(Braille_elm).IsInstanceOfType(el))
                                    {
                                        // With braille moving checked, the element does not follow
                                        // the pointer. It jumps so its bounds' top-left sits on
                                        // the cell under the pointer, using the grid spacing of
                                        // 14.7 by 29.58. For example, pointer (100,200) gives
                                        // column 6, row 6 and cell (90.2, 185.48), and a pointer X
                                        // between 4 and 18.7 snaps to x 5. If it is already on
                                        // that cell, the whole handler returns before
                                        // mouse_position is updated.
                                        if ((bool)checkbox_braillemove.IsChecked)
                                        {
                                            Point top_left = new Point(Canvas.GetLeft(el.bounds), Canvas.GetTop(el.bounds));
                                            int column = Convert.ToInt32(System.Math.Floor(pos.X / 14.7));
                                            int row = Convert.ToInt32(System.Math.Floor(pos.Y / 29.58));
                                            double cell_x = column * 14.7 + 2;
                                            double cell_y = row * 29.58 + 8;
                                            if (4 < pos.X && pos.X < 18.7) { cell_x = 5; }
                                            if (cell_x == top_left.X && cell_y == top_left.Y)
                                            {
                                                return;
                                            }
                                            xd = cell_x - top_left.X;
                                            yd = cell_y - top_left.Y;
                                        }
                                    }
                                    el.move((int)xd, (int)yd);
                                    bplot_data.Changed_bplot_str = true;
                                }
                                // Figures move only when canMove is set. Braille figures snap like
                                // braille elements, and the first row (pointer Y between 68 and
                                // 97.58) also snaps to y 69.
                                foreach (var fi in bplot_data.figures.Where(fi => fi.selected == true && fi.canMove))
                                {
                                    if (typeof(Braille_fig).IsInstanceOfType(fi))
                                    {
                                        if ((bool)checkbox_braillemove.IsChecked)
                                        {
                                            Point top_left = new Point(Canvas.GetLeft(fi.bounds), Canvas.GetTop(fi.bounds));
                                            int column = Convert.ToInt32(System.Math.Floor(pos.X / 14.7));
                                            int row = Convert.ToInt32(System.Math.Floor(pos.Y / 29.58));
                                            double cell_x = column * 14.7 + 2;
                                            double cell_y = row * 29.58 + 8;
                                            if (4 < pos.X && pos.X < 18.7) { cell_x = 5; }
                                            if (68 < pos.Y && pos.Y < 97.58) { cell_y = 69; }
                                            if (cell_x == top_left.X && cell_y == top_left.Y)
                                            {
                                                return;
                                            }
                                            xd = cell_x - top_left.X;
                                            yd = cell_y - top_left.Y;
                                        }
                                    }
                                    fi.move((int)xd, (int)yd);
                                    bplot_data.Changed_bplot_str = true;
                                }
                            }
                        }
                    }
                }
            }
            mouse_position = pos;
        }
        /// <summary>
        /// Finishes a gesture. It clamps the release point, clears the resize corner and cancels
        /// tiny drags. Otherwise it hands the preview shape of the checked tool to the matching
        /// bplot_data.add_* method, marks the document changed and resets prev to the sentinel.
        /// </summary>
        private void editorCanvas_MouseUp(object sender, MouseEventArgs e)
        {

            var pos = e.GetPosition(editorCanvas);
            #region
            if (pos.X < 5)
            {
                pos.X = 5;
            }
            if (pos.X > editorCanvas.Width - 5)
            {
                pos.X = this.editorCanvas.Width - 5;
            }
            if (pos.Y < 67)
            {
                pos.Y = 67;
            }
            if (pos.Y > editorCanvas.Height - 68)
            {
                pos.Y = editorCanvas.Height - 68;
            }
            #endregion
            // Cleared on every release, so a later press must hit a corner again to resize.
            direction = -1;
            // A press outside the drawing area drew nothing. 領域外で押した時は何も描かない
            if (prev.X == -1 && prev.Y == -1)
            {
                return;
            }

            // A release within 10 units of the press on both axes, measured on the unclamped
            // position, counts as a click. The preview is removed and nothing is added, except
            // with the plot tool, where a click is what places a dot. In select mode a click also
            // ends any marquee and resets select.
            if (System.Math.Abs(prev.X - e.GetPosition(editorCanvas).X) < 10 && System.Math.Abs(prev.Y - e.GetPosition(editorCanvas).Y) < 10)
            {
                if (!(bool)btn_plot.IsChecked)
                {
                    prev = new System.Windows.Point(-1, -1);
                    if ((bool)btn_line.IsChecked)
                    {
                        editorCanvas.Children.Remove(line);
                    }
                    else if ((bool)btn_plot.IsChecked)
                    {
                        editorCanvas.Children.Remove(ellipse);
                    }
                    else if ((bool)btn_circle.IsChecked)
                    {
                        editorCanvas.Children.Remove(ellipse);
                    }
                    else if ((bool)btn_rectangle.IsChecked)
                    {
                        editorCanvas.Children.Remove(rect);
                    }
                    else if ((bool)btn_diamond.IsChecked || (bool)btn_triangle.IsChecked || (bool)btn_pentagon.IsChecked || (bool)btn_hexagon.IsChecked)
                    {
                        editorCanvas.Children.Remove(polygon);
                    }
                    if (selecting)
                    {
                        editorCanvas.Children.Remove(rect);
                        selecting = false;
                        select = 0;
                        return;
                    }
                    return;
                }
            }
            if ((bool)btn_line.IsChecked)//直線ボタンにチェックが入っている
            {
                if (line is null)
                {
                    return;
                }

                // End points are truncated to int before add_Line.
                bplot_data.add_Line(line, editorCanvas, (int)(line.X1), (int)(line.Y1), (int)(line.X2), (int)(line.Y2), dotsize, pitch);
                bplot_data.Changed_bplot_str = true;
            }
            else if ((bool)btn_plot.IsChecked)//打点ボタンにチェックが入っている
            {
                if (ellipse is null)
                {
                    return;
                }

                // The dot is added at the clamped release point rather than the press point.
                bplot_data.add_Plot(ellipse, editorCanvas, pos.X, pos.Y, dotsize);
                bplot_data.Changed_bplot_str = true;
            }
            else if ((bool)btn_circle.IsChecked)//円ボタンにチェックが入っている
            {
                if (ellipse is null)
                {
                    return;
                }

                // With Shift, the center comes from the squared preview's bounds. Without it, the
                // center is the midpoint of press and release, so (100,100) and (160,140) give
                // (130,120); Math.Abs does not change these positive canvas coordinates.
                if (Keyboard.Modifiers == ModifierKeys.Shift)// Shiftキーが押されている場合
                {
                    bplot_data.add_Circle(ellipse, editorCanvas, Canvas.GetLeft(ellipse) + ellipse.Width / 2, Canvas.GetTop(ellipse) + ellipse.Height / 2, dotsize, pitch);
                }
                else
                {
                    bplot_data.add_Circle(ellipse, editorCanvas, System.Math.Abs(pos.X + prev.X) / 2f, System.Math.Abs(pos.Y + prev.Y) / 2f, dotsize, pitch);
                }

                bplot_data.Changed_bplot_str = true;
            }
            else if ((bool)btn_rectangle.IsChecked)//矩形ボタンにチェックが入っている
            {
                if (rect is null)
                {
                    return;
                }

                // With Shift, the square preview's own corners are passed, because the release
                // point can lie off the square. Otherwise the press and release points are the
                // opposite corners.
                if (Keyboard.Modifiers == ModifierKeys.Shift)// Shiftキーが押されている場合
                {
                    bplot_data.add_Rectangle(rect, editorCanvas,
                    new System.Windows.Point(Canvas.GetLeft(rect), Canvas.GetTop(rect)),
                    new System.Windows.Point(Canvas.GetLeft(rect) + rect.Width, Canvas.GetTop(rect) + rect.Height),
                    dotsize, pitch);
                }
                else
                {
                    bplot_data.add_Rectangle(rect, editorCanvas, prev, pos, dotsize, pitch);
                }
                bplot_data.Changed_bplot_str = true;
            }
            else if ((bool)btn_diamond.IsChecked)//菱形ボタンにチェックが入っている
            {
                if (polygon is null)
                {
                    return;
                }

                // Center from the diamond's vertex order: X from the left and right vertices (1
                // and 3), Y from the top and bottom (0 and 2).
                double X = (polygon.Points[1].X + polygon.Points[3].X) / 2;
                double Y = (polygon.Points[0].Y + polygon.Points[2].Y) / 2;
                bplot_data.add_Diamond(polygon, editorCanvas, X, Y, dotsize, pitch);
                bplot_data.Changed_bplot_str = true;
            }
            else if ((bool)btn_triangle.IsChecked)//三角ボタンにチェックが入っている
            {
                if (polygon is null)
                {
                    return;
                }

                // Centroid of the three vertices, the average of their coordinates.
                double xSum = 0;
                double ySum = 0;

                for (int i = 0; i < polygon.Points.Count(); i++)
                {
                    xSum += polygon.Points[i].X;
                    ySum += polygon.Points[i].Y;
                }

                double centerX = (xSum / 3);
                double centerY = (ySum / 3);

                bplot_data.add_Polygon(polygon, editorCanvas, centerX, centerY, dotsize, pitch);
                bplot_data.Changed_bplot_str = true;
            }
            else if ((bool)btn_pentagon.IsChecked)//五角形ボタンにチェックが入っている
            {
                if (polygon is null)
                {
                    return;
                }

                // Recomputes the MouseMove pentagon geometry from the release point to get the
                // same center (cxx, cyy), which add_Polygon receives.
                double xd = System.Math.Abs(pos.X - prev.X);
                double yd = System.Math.Abs(pos.Y - prev.Y);
                double r;
                if (xd < yd)
                {
                    r = xd / 2 / System.Math.Cos(2 * System.Math.PI / 10);
                    yd = r / 2 * System.Math.Sqrt(5 + 2 * System.Math.Sqrt(5));
                }
                else
                {
                    r = yd * 2 / System.Math.Sqrt(5 + 2 * System.Math.Sqrt(5));
                    xd = r * System.Math.Cos(2 * System.Math.PI / 10) * 2;
                }
                double offset = r / 2 * System.Math.Tan(3 * System.Math.PI / 10);
                double centerX = prev.X + (prev.X <= pos.X ? xd / 2 : -xd / 2);
                double centerY = prev.Y + (prev.Y <= pos.Y ? yd - offset : -offset);

                bplot_data.add_Polygon(polygon, editorCanvas, centerX, centerY, dotsize, pitch);
                bplot_data.Changed_bplot_str = true;
            }
            else if ((bool)btn_hexagon.IsChecked)//六角形ボタンにチェックが入っている
            {
                if (polygon is null)
                {
                    return;
                }

                // The hexagon center is the middle of its bounding box, matching cx, cy in
                // MouseMove.
                double xd = System.Math.Abs(pos.X - prev.X);
                double yd = System.Math.Abs(pos.Y - prev.Y);
                if (xd < yd)
                {
                    yd = 2 / System.Math.Sqrt(3) * xd;
                }
                else
                {
                    xd = System.Math.Sqrt(3) * yd / 2;
                }
                double centerX = prev.X + (prev.X <= pos.X ? xd / 2 : -xd / 2);
                double centerY = prev.Y + (prev.Y <= pos.Y ? yd / 2 : -yd / 2);

                bplot_data.add_Polygon(polygon, editorCanvas, centerX, centerY, dotsize, pitch);
                bplot_data.Changed_bplot_str = true;
            }
            else if ((bool)btn_select.IsChecked)//選択ボタンにチェックが入っている
            {

                // After a marquee, select counts the selected elements plus the selected movable
                // figures, starting from the 0 set when the marquee began. For example, two
                // elements and one movable figure give 3, which rules out resizing and makes the
                // next press use the group rules.
                if (selecting)
                {
                    foreach (var el in bplot_data.elements.Where(el => el.selected))
                    {
                        select++;
                    }
                    foreach (var fi in bplot_data.figures.Where(fi => fi.selected && fi.canMove))
                    {
                        select++;
                    }
                    selecting = false;
                    editorCanvas.Children.Remove(rect);
                }
            }

            // Resetting prev after every release ends the drag. For the polyline tool, it also
            // lets MouseMove draw the rubber segment until the next click.
            prev = new System.Windows.Point(-1, -1);
        }
        /// <summary>
        /// Sets the flag so the next Tab_changed call on the editor tab returns without rebuilding
        /// the canvas.
        /// </summary>
        private void combobox_dotsize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            combobox_changed = true;
        }
        private void combobox_pitch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same flag as the dot size combo box, with the same effect on Tab_changed.
            combobox_changed = true;
        }


        #endregion


    }

}
