/*
 * Describes one extension: where it comes from, its name, description, icon and a string ID. The
 * three static factories all go through Create, which sets exactly one location field to match the
 * source (Url for Url, Path for File, Folder for Folder) and leaves the other two null. When no ID
 * is given, a new GUID in "N" format is used, which is 32 hex digits with no hyphens. ID and Icon
 * have private setters, so after creation they change only through SetID and SetIcon.
 */
using System;

namespace BeldaNix.ExtensionMgr.Models
{
    internal class ExtensionEntity
    {
        /// <summary>
        /// 来源
        /// </summary>
        public SourceEnum Source{ get; set; }

        /// <summary>
        /// 用于下载到本地后的文件夹
        /// </summary>
        public string Folder { get; set; }
        /// <summary>
        /// 用于执行执行的文件路径
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// 插件主页
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// 插件名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 插件描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 配置的信息
        /// </summary>
        public string ID { get; private set; }

        /// <summary>
        ///  Use Base64 字符串
        /// </summary>
        public string Icon { get; private set; }


        public void SetID(string id)
        {
            // A null or empty ID is replaced with a fresh GUID, so after this call ID is never
            // empty.
            if (string.IsNullOrEmpty(id)) id = Guid.NewGuid().ToString("N");
            ID = id;
        }

        public void SetIcon(string icon)
        {
            // A null or empty icon is ignored and the previous value stays.
            if (!string.IsNullOrEmpty(icon))
                Icon = icon;
        }

        public static string NewID()
        {
            return Guid.NewGuid().ToString("N");
        }


        public static ExtensionEntity FromFolder(string folder, string name, string description, string image,
            object id = null)
        {
            return Create(SourceEnum.Folder, null, null, folder, name, description, image, id);
        }

        public static ExtensionEntity FromFile(string path, string name, string description, string image,
            object id = null)
        {
            return Create(SourceEnum.File, null, path, null, name, description, image, id);
        }

        public static ExtensionEntity FromUrl(string url, string name, string description, string image,
            object id = null)
        {
            return Create(SourceEnum.Url, url, null, null, name, description, image, id);
        }

        private static ExtensionEntity Create(SourceEnum souorce, string url, string path, string folder, string name, string description,
            string image, object id = null)
        {
            ExtensionEntity entity = new ExtensionEntity();
            entity.Source = souorce;
            entity.Url = url;
            entity.Path = path;
            entity.Folder = folder;
            entity.Name = name;
            entity.Description = description;
            // Unlike SetIcon, this assigns the image without checking it, so a null image gives a
            // null Icon.
            entity.Icon = image;
            if(id==null)id = NewID();
            // The ID is taken as object and stored through ToString, so an int 5 becomes "5".
            entity.ID = id.ToString();
            return entity;
        }
    }
}
