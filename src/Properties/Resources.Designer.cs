namespace WpfApp2.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder によって自動生成されました
    // クラスのメンバを削除または名前変更すると、.ResX ファイルを編集して /str オプションを指定して
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WpfApp2.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static byte[] bplot {
            get {
                object obj = ResourceManager.GetObject("bplot", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   ビットマップ のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap button_circle {
            get {
                object obj = ResourceManager.GetObject("button_circle", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   ビットマップ のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap button_cline {
            get {
                object obj = ResourceManager.GetObject("button_cline", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   ビットマップ のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap button_diamond {
            get {
                object obj = ResourceManager.GetObject("button_diamond", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   ビットマップ のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap button_hexagon {
            get {
                object obj = ResourceManager.GetObject("button_hexagon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   ビットマップ のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap button_line {
            get {
                object obj = ResourceManager.GetObject("button_line", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   ビットマップ のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap button_parallelogram {
            get {
                object obj = ResourceManager.GetObject("button_parallelogram", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   ビットマップ のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap button_pentagon {
            get {
                object obj = ResourceManager.GetObject("button_pentagon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   ビットマップ のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap button_plot {
            get {
                object obj = ResourceManager.GetObject("button_plot", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   ビットマップ のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap button_rectangle {
            get {
                object obj = ResourceManager.GetObject("button_rectangle", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   ビットマップ のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap button_triangle {
            get {
                object obj = ResourceManager.GetObject("button_triangle", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
