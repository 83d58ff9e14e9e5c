namespace PrineZo.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("PrineZo.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap action_delete {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("action_delete", resourceCulture)));
            }
        }

        internal static global::System.Drawing.Bitmap action_remove {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("action_remove", resourceCulture)));
            }
        }

        internal static global::System.Drawing.Bitmap action_delete1 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("action_delete1", resourceCulture)));
            }
        }

        internal static global::System.Drawing.Bitmap arrow_top {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("arrow_top", resourceCulture)));
            }
        }

        internal static global::System.Drawing.Bitmap save {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("save", resourceCulture)));
            }
        }

        internal static global::System.Drawing.Bitmap folder_files {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("folder_files", resourceCulture)));
            }
        }

        internal static global::System.Drawing.Bitmap arrow_down {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("arrow_down", resourceCulture)));
            }
        }
    }
}
