namespace MultiLanguage
{

    /// <summary>
    /// 依次缓存单位构造语言信息的级别
    /// 缓存越高, 语言信息越丰富, 准确性越高
    /// 例如菜单可能用的同一个字符串
    /// </summary>
    public enum CreateInstanceLevel
    {
        /// <summary>
        /// Default and FiveLevel carry no description; only the levels in between have one.
        /// </summary>
        Default,
        /// <summary>
        /// 一层缓存, 窗体层
        /// 例如: Form1.toolStair.button
        /// </summary>
        OneLevel,
        /// <summary>
        /// 二层缓存, 控件层
        /// 例如: Form1.toolStair.button
        ///       Form1.menu.toolconfig
        /// </summary>
        TwoLevel,
        /// <summary>
        /// 三层缓存, 控件层之中, 细致到部分控件
        /// 例如: Form1.PictureForm.picturebox
        ///       Form1.TableForm.tagui
        /// </summary>
        ThreeLevel,
        /// <summary>
        /// 四层缓存, 按TabPage细致到子窗体
        /// 例如: Form1.userControl11.picturebox
        ///       Form1.userControl12.tagui
        /// </summary>
        FourLevel,
        FiveLevel,
    }
}
