/*
 * Dialog that takes typed text and places it as braille on its owner's editor canvas; its Owner
 * must be a MainWindow, since every handler casts it. The Checked handlers of the kana and NABCC
 * buttons only return focus to the text box. The display button clears the selection on the
 * owner's non-deleted elements and figures, then normalises and checks the text for the chosen
 * mode. It passes the text to add_Braille with flag 0 for kana or 1 for NABCC, the same meaning
 * GetBrailles gives its f parameter. Closing clears the selection again, unchecks the owner's
 * braille button and focuses the editor canvas.
 */
using Microsoft.VisualBasic;
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace WpfApp2
{
    /// <summary>
    /// BrailleWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class BrailleWindow : System.Windows.Window
    {
        /// <summary>
        /// BrailleWindowのコンストラクタ
        /// </summary>
        public BrailleWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// NABCCボタン押された時の処理
        /// </summary>
        /// <param name="sender">今回のイベントドット</param>
        /// <param name="e"></param>
        private void btn_NABCC_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // The null check covers this handler running while the text box field is still unset,
            // as during InitializeComponent.
            if (this.textBox_braille != null)
            {
                this.textBox_braille.Focus(); // テキストボックスにフォーカス
            }
        }

        /// <summary>
        /// kanaボタン押された時の処理
        /// </summary>
        /// <param name="sender">今回のイベントドット</param>
        /// <param name="e"></param>
        private void btn_kana_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.textBox_braille.Focus(); // テキストボックスにフォーカス
        }

        /// <summary>
        /// 点訳ウインドウを閉じた時の処理
        /// </summary>
        /// <param name="sender">今回のイベントドット</param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            // 全選択解除
            foreach (var elem in ((MainWindow)Owner).bplot_data.elements)
            {
                // Deleted items keep whatever selection state they had.
                if (!elem.deleted)
                {
                    elem.selected = false;
                }
                
            }
            // 全選択解除
            foreach (var figure in ((MainWindow)Owner).bplot_data.figures)
            {
                if (!figure.deleted)
                {
                    figure.selected = false;
                }
                
            }
            // 選択ボタンを押されていない状態にする
            ((MainWindow)Owner).btn_braille.IsChecked = false;

            // フォーカスの移動
            ((MainWindow)Owner).editorCanvas.Focus();
        }

        /// <summary>
        /// 表示ボタンが押されたときの処理
        /// </summary>
        /// <param name="sender">今回のイベントドット</param>
        /// <param name="e"></param>
        private void btn_braille_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // 選択を全解除
            foreach (var element in ((MainWindow)Owner).bplot_data.elements)
            {
                if (!element.deleted)
                {
                    element.selected = false;
                }
                
            }
            // 選択を全解除
            foreach (var figure in ((MainWindow)Owner).bplot_data.figures)
            {
                if(!figure.deleted)
                {
                    figure.selected = false;
                }
                
            }

            string str = "";
            int flag = -1;
            // IsChecked is a nullable bool, so both false and null fall through to the NABCC
            // branch.
            if (btn_kana.IsChecked == true) // カナから
            {
                str = BrailleUtil.KanaToHalfWithKatakana(this.textBox_braille.Text);

                Regex re = new Regex("[a-zA-Z]+");
                // The raw text is checked, not the converted one. Any Latin letter cancels
                // silently, leaving the text box as it was but with the selection already cleared.
                if (re.IsMatch(this.textBox_braille.Text)) // 正規表現
                {
                    return;
                }
                else
                {
                    flag = 0;
                }
            }
            else // NABCから
            {
                str = this.textBox_braille.Text;

                // 全角を半角にする
                Regex re = new Regex("[０-９]+");
                // Full-width digits are narrowed so that they fall inside the ASCII range tested
                // next.
                str = re.Replace(str, new MatchEvaluator(myReplacer));

                // IsMatch succeeds if at least one character lies in 0x20–0x7F, so text mixing
                // kana with one ASCII character still passes.
                re = new Regex(@"[\x20-\x7F]+"); // cf. http://msdn.microsoft.com/ja-jp/library/20bw873z.aspx
                if (!re.IsMatch(str))
                {
                    return;
                }
                else
                {
                    flag = 1;
                }
            }

            // Text made only of spaces passes the ASCII test but stops here.
            if (!String.IsNullOrWhiteSpace(str))
            {
                // 点訳文字を描画する
                ((MainWindow)Owner).bplot_data.add_Braille(str, 200, 150, flag, ((MainWindow)Owner).editorCanvas);

                ((MainWindow)Owner).bplot_data.Changed_bplot_str = true;

                // テキストボックスをクリア
                this.textBox_braille.Clear();
                // 選択得られた点訳文字を選択状態に変更する
                ((MainWindow)Owner).btn_select.IsChecked = true;
            }
        }

        /// <summary>
        /// 置きかえ
        /// </summary>
        /// <param name="m">比較対象</param>
        /// <returns></returns>
        private static string myReplacer(Match m)
        {
            return Strings.StrConv(m.Value, VbStrConv.Narrow, 0);
        }
    }
}
