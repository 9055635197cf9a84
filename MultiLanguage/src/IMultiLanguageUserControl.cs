namespace MultiLanguage
{
    /// <summary>
    /// 实现此接口的Form或MarshalByRefObject的继承类, 在调用MultiLanguageManager.LoadLanguage()加载语言后, 会自动切换语言
    /// 若需要自动切换语言, 无需加载
    /// </summary>
    public interface IMultiLanguageUserControl
    {
        /// <summary>
        /// 获取其中需要切换语言的子级控件
        /// </summary>
        /// <returns>应该转换语言的控件</returns>
        object[] MultiLanguageControls();
    }
}
