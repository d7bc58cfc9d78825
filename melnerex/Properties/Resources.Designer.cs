namespace melnerex.Properties
{
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的图片等。
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("melnerex.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   重写当前线程的 CurrentUICulture 属性，对使用此强类型资源类的所有资源查找执行重写。
        /// </summary>
        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源 vi32。
        /// </summary>
        internal static System.Drawing.Bitmap vi32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("vi32", resourceCulture); }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源 btnlabel。
        /// </summary>
        internal static System.Drawing.Bitmap btnlabel
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("btnlabel", resourceCulture); }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源 btnquery。
        /// </summary>
        internal static System.Drawing.Bitmap btnquery
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("btnquery", resourceCulture); }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源 btnsync。
        /// </summary>
        internal static System.Drawing.Bitmap btnsync
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("btnsync", resourceCulture); }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源 btnadd。
        /// </summary>
        internal static System.Drawing.Bitmap btnadd
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("btnadd", resourceCulture); }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源 btnsend。
        /// </summary>
        internal static System.Drawing.Bitmap btnsend
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("btnsend", resourceCulture); }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源 btnsyncred。
        /// </summary>
        internal static System.Drawing.Bitmap btnsyncred
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("btnsyncred", resourceCulture); }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源 btnsyncred2。
        /// </summary>
        internal static System.Drawing.Bitmap btnsyncred2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("btnsyncred2", resourceCulture); }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源 label。
        /// </summary>
        internal static System.Drawing.Bitmap label
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("label", resourceCulture); }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源 time。
        /// </summary>
        internal static System.Drawing.Bitmap time
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("time", resourceCulture); }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源 more。
        /// </summary>
        internal static System.Drawing.Bitmap more
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("more", resourceCulture); }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源 max。
        /// </summary>
        internal static System.Drawing.Bitmap max
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("max", resourceCulture); }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源 normal。
        /// </summary>
        internal static System.Drawing.Bitmap normal
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("normal", resourceCulture); }
        }
    }
}
