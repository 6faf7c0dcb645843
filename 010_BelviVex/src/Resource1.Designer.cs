namespace BelviVex
{
    /// <summary>
    /// Strongly typed access to the images in Resource1.resx (blank placeholders).
    /// </summary>
    internal class Resource1
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("BelviVex.Resource1", typeof(Resource1).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap document_new
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("document_new"))); }
        }

        internal static global::System.Drawing.Bitmap go_next
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("go_next"))); }
        }

        internal static global::System.Drawing.Bitmap go_previous
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("go_previous"))); }
        }

        internal static global::System.Drawing.Bitmap printer_green
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("printer_green"))); }
        }

        internal static global::System.Drawing.Bitmap process_stop
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("process_stop"))); }
        }

        internal static global::System.Drawing.Bitmap save_16x16
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("save_16x16"))); }
        }

        internal static global::System.Drawing.Bitmap search_blue
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("search_blue"))); }
        }

        internal static global::System.Drawing.Bitmap user_comment_blue
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("user_comment_blue"))); }
        }

        internal static global::System.Drawing.Bitmap user_group2
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("user_group2"))); }
        }

        internal static global::System.Drawing.Bitmap view_refresh
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("view_refresh"))); }
        }
    }
}
