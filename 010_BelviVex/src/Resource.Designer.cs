namespace BelviVex
{
    /// <summary>
    /// Strongly typed access to the images in Resource.resx (blank placeholders).
    /// </summary>
    internal class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("BelviVex.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap down_arrow
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("down_arrow"))); }
        }

        internal static global::System.Drawing.Icon norvovik
        {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("norvovik"))); }
        }

        internal static global::System.Drawing.Bitmap up_arrow
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("up_arrow"))); }
        }
    }
}
