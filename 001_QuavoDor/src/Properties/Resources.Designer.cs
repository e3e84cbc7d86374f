namespace QuavoDor.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("QuavoDor.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static global::System.Drawing.Bitmap downloader_vertical {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("downloader_vertical", resourceCulture)));
            }
        }
        
        internal static string StrCancel {
            get {
                return ResourceManager.GetString("StrCancel", resourceCulture);
            }
        }
        
        internal static string StrDisconnected {
            get {
                return ResourceManager.GetString("StrDisconnected", resourceCulture);
            }
        }
        
        internal static string StrDownloadingFile {
            get {
                return ResourceManager.GetString("StrDownloadingFile", resourceCulture);
            }
        }
        
        internal static string StrDownloadProgress {
            get {
                return ResourceManager.GetString("StrDownloadProgress", resourceCulture);
            }
        }
        
        internal static string StrEstimatedTimeRemainingHourMinSec {
            get {
                return ResourceManager.GetString("StrEstimatedTimeRemainingHourMinSec", resourceCulture);
            }
        }
        
        internal static string StrEstimatedTimeRemainingMinSec {
            get {
                return ResourceManager.GetString("StrEstimatedTimeRemainingMinSec", resourceCulture);
            }
        }
        
        internal static string StrProblemDownloading {
            get {
                return ResourceManager.GetString("StrProblemDownloading", resourceCulture);
            }
        }
        
        internal static string StrTitle {
            get {
                return ResourceManager.GetString("StrTitle", resourceCulture);
            }
        }
    }
}
