namespace WindowsFormsTestPDFXstuff.Properties {
    /// <summary>
    ///   The viewer's images, read from Resources.resx.
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("WindowsFormsTestPDFXstuff.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap ocr_dialog_button {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("ocr_dialog_button"))); }
        }

        internal static global::System.Drawing.Bitmap small_triangle_right {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("small_triangle_right"))); }
        }

        internal static global::System.Drawing.Bitmap small_triangle_down {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("small_triangle_down"))); }
        }
    }
}
