using System.Collections.Generic;

namespace MultiLanguage
{
    /// <summary>
    /// 多语言控件接口
    /// 为方便多语言控件时实现此接口
    /// </summary>
    public interface IMultiLanguageControl
    {
        /// <summary>
        /// 实现此接口, 即可实现多语言的切换
        /// </summary>
        /// <param name="control">控件实例</param>
        /// <param name="baseName">语言库中的语言名称</param>
        void Change(object control, string baseName);
        /// <summary>
        /// 实现此接口, 若此控件拥有子级控件, 实现多语言的切换
        /// </summary>
        /// <param name="control">控件实例</param>
        /// <param name="baseName">语言库中的语言名称</param>
        /// <returns>控件的子级</returns>
        object[] Controls(object control, string baseName);
        /// <summary>
        /// 实现此接口, 提取控件的语言项, 以便于语言配置
        /// </summary>
        /// <param name="control">控件实例</param>
        /// <param name="baseName">语言库中的语言名称</param>
        /// <returns>控件语言项</returns>
        List<LanguageItem> LanguageItems(object control, string baseName);
        /// <summary>
        /// 实现此接口, 返回控件名称
        /// </summary>
        /// <param name="control">控件实例</param>
        /// <returns>控件名称</returns>
        string Name(object control);
        /// <summary>
        /// 此方法若返回真, 则baseName扩展为可嵌套字段的形式, 将自动捕获父级控件的name字段而且添加到baseName的前缀
        /// 若返回否, 则不改变
        /// </summary>
        /// <returns>真或假</returns>
        bool ExtendBaseName();
    }
}
