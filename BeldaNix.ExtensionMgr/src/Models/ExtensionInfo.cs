namespace BeldaNix.ExtensionMgr.Models
{
    /// <summary>
    /// Extension details; Icon holds an image reference such as .bmp, .jpg or .gif.
    /// </summary>
    public class ExtensionInfo
    {
        /// <summary>
        /// ID
        /// </summary>

        public string EId { get; set; }

        /// <summary>
        /// 扩展插件名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 插件描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// (.bmp,.jpg,.gif...)
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// 作者
        /// </summary>
        public string Author { get; set; }
    }
}
