using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MultiLanguage
{
    /// <summary>
    /// 语言对象分类,实质是一个普通普通静态类
    /// 
    /// 例如:
    ///  public static class DemoMultiLanguage1
    ///  {
    ///      public static string Name = "姓名";
    ///      public static string Age = "年龄";
    ///  }
    ///  
    ///  public static class DemoMultiLanguage2
    ///  {
    ///      public static string AndroidVersion { get; set; } = "安卓版本";
    ///      public static string IOSVersion { get; set; } = "IOS版本";
    ///  }
    ///  
    ///  public static class DemoMultiLanguage3
    ///  {
    ///      public static string TextA { get; set; } = "文本A";
    ///      public static string TextB { get; set; } = "文本B";
    ///  }
    /// 
    ///  使用时：
    ///  MultiLanguageStaticClass _staticClass1 = new MultiLanguageStaticClass(typeof(DemoMultiLanguage1));
    ///  MultiLanguageStaticClass _staticClass2 = new MultiLanguageStaticClass(typeof(DemoMultiLanguage2));
    ///  MultiLanguageStaticClass _staticClass3 = new MultiLanguageStaticClass(typeof(DemoMultiLanguage3));
    ///
    ///  在 MultiLanguage_zh-CN.xml 配置文件
    ///  <item name="MultiLanguage.DemoMultiLanguage1.Name" value="姓名"/>
    ///  <item name="MultiLanguage.DemoMultiLanguage1.Age" value="年龄"/>
    ///  <item name="MultiLanguage.DemoMultiLanguage2.AndroidVersion" value="安卓版本"/>
    ///  <item name="MultiLanguage.DemoMultiLanguage2.IOSVersion" value="IOS版本"/>
    ///  <item name="MultiLanguage.DemoMultiLanguage3.TextA" value="文本A"/>
    ///  <item name="MultiLanguage.DemoMultiLanguage3.TextB" value="文本B"/>
    ///  
    ///  MultiLanguageManager.ShowMultiLanguageByName("my_start", this, new LanguageControl(_staticClass1, _staticClass2, _staticClass3));
    /// </summary>
    internal class MultiLanguageStaticClass : IMultiLanguageForm, IMultiLanguageControl
    {
        /// <summary>
        /// The static class whose public static string properties and fields are read and rewritten
        /// by reflection.
        /// </summary>
        public Type ClassType { get; set; }

        public MultiLanguageStaticClass(Type classType)
        {
            ClassType = classType;
        }

        /// <summary>
        /// Returns itself so the manager treats this wrapper as the single element to translate.
        /// </summary>
        public object[] MultiLanguageControls()
        {
            return new object[] { this };
        }

        /// <summary>
        /// 类型转 Dictionary 返回 Key 属性名 Value 值
        /// </summary>
        /// <returns></returns>
        internal Dictionary<string, string> ToDictionary()
        {
            // Properties are added before fields; a property and a field with the same name would
            // make Add throw a duplicate-key exception.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            Type type = ClassType;
            // GetProperties and GetFields return only public members, so private statics are never
            // translated.
            PropertyInfo[] properties = type.GetProperties();
            foreach (var property in properties)
            {
                // Passing null as the target works only for static members; an instance property
                // here throws. Non-string values become null through the as cast.
                dic.Add(property.Name, property.GetValue(null, null) as string);
            }
            FieldInfo[] fieldInfos = type.GetFields();
            foreach (var fieldInfo in fieldInfos)
            {
                dic.Add(fieldInfo.Name, fieldInfo.GetValue(null) as string);
            }
            return dic;
        }

        /// <summary>
        /// 抵消 Dictionary 改变 类型 以Key 属性名作为匹配 重新设置 Value 拿到属性
        /// </summary>
        /// <param name="dic"></param>
        internal void ByDictionary(Dictionary<string, string> dic)
        {
            // Only names present in the dictionary are written back, so members without a
            // translation keep their current value.
            Type type = ClassType;
            PropertyInfo[] properties = type.GetProperties();
            foreach (var property in properties)
            {
                if (dic.ContainsKey(property.Name))
                    property.SetValue(null, dic[property.Name], null);
            }
            FieldInfo[] fieldInfos = type.GetFields();
            foreach (var fieldInfo in fieldInfos)
            {
                if (dic.ContainsKey(fieldInfo.Name))
                    fieldInfo.SetValue(null, dic[fieldInfo.Name]);
            }
        }

        /// <summary>
        /// 改变
        /// </summary>
        /// <param name="control"></param>
        /// <param name="baseName"></param>
        public void Change(object control, string baseName)
        {
            // The control argument is expected to be a MultiLanguageStaticClass; any other object
            // makes staticClass null and the next line throws.
            MultiLanguageStaticClass staticClass = control as MultiLanguageStaticClass;
            Dictionary<string, string> items = staticClass.ToDictionary();
            // Keys are copied to a list first because assigning items[key] while enumerating the
            // dictionary's own key collection would throw.
            List<string> keys = items.Keys.ToList();
            foreach (var key in keys)
            {
                // Lookup key is the type's full name plus member name, e.g.
                // "MultiLanguage.DemoMultiLanguage1.Name", matching the item names in the language
                // file.
                string fullKey = staticClass.ClassType.FullName + "." + key;
                string str = MultiLanguageManager.GetText(fullKey);
                // GetText gives the key back when there is no translation, so the current text is kept.
                if (str != null && str != fullKey)
                    items[key] = str;
            }
            staticClass.ByDictionary(items);
        }

        /// <summary>
        /// A static class has no child elements, so an empty array ends the traversal here.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            return new object[0];
        }

        /// <summary>
        /// 处理 value
        /// </summary>
        /// <param name="control"></param>
        /// <param name="baseName"></param>
        /// <returns></returns>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            // Item names use the same "FullName.Member" form that Change looks up, so collected
            // items and lookups stay in step.
            return ToDictionary().Select(ss => new LanguageItem
            {
                Name = ClassType.FullName + "." + ss.Key,
                Value = ss.Value
            }).ToList();
        }

        public string Name(object control)
        {
            return ClassType.FullName;
        }

        /// <summary>
        /// False: the names built here already carry the full type name and need no base name
        /// prefix.
        /// </summary>
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
