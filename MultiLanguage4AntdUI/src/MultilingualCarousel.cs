/*
 * Makes an AntdUI Carousel translatable via IMultiLanguageControl. Its Text goes out through
 * LanguageItems and comes back through Change, while Controls exposes any child controls for the
 * same treatment.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualCarousel : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            Carousel carousel = (Carousel)control;
            // The lookup uses the carousel's present Text as its argument, and the result is
            // written back only when it is not null.
            string text = MultiLanguageManager.GetText(carousel.Text); if (text != null) carousel.Text = text;

        }
        public object[] Controls(object control, string baseName)
        {
            Carousel carousel = (Carousel)control;
            // The array is sized from Controls.Count before copying, so it holds exactly the
            // current children and is empty when there are none.
            object[] controls = new object[carousel.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = carousel.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            Carousel carousel = (Carousel)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + carousel.Name + ".Text", carousel.Text)
            };
        }
        public string Name(object control)
        {
            Carousel carousel = (Carousel)control;
            return carousel.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
