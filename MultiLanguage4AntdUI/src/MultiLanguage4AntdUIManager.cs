/*
 * Registers a multilingual handler for each supported AntdUI control type with
 * MultiLanguageManager. Each call pairs a control's Type object with a newly created Multilingual*
 * handler instance. The type map being filled belongs to MultiLanguageManager; this class holds no
 * state of its own.
 */
using MultiLanguage;
using System;
using System.Linq;

namespace MultiLanguage4AntdUI
{
    /// <summary>
    /// A static holder with no fields. Calling Register is its only job, and every entry it adds
    /// goes into MultiLanguageManager.
    /// </summary>
    public static class MultiLanguage4AntdUIManager
    {
        /// <summary>
        /// Makes one RegisterControl call per control type, 48 in all, each with its own new
        /// handler object. Whether a second call to Register replaces or duplicates entries is
        /// decided by RegisterControl, not by this method.
        /// </summary>
        public static void Register() {

            // Keys are exact typeof values: for example, typeof(AntdUI.Alert) maps to a
            // MultilingualAlert instance. A control type left out of this list gets no
            // AntdUI-specific handler from this method.
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Alert), new MultilingualAlert());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Avatar), new MultilingualAvatar());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Badge), new MultilingualBadge());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Battery), new MultilingualBattery());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Button), new MultilingualButton());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Calendar), new MultilingualCalendar());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Carousel), new MultilingualCarousel());
            // The chat controls live in the AntdUI.Chat namespace, so ChatList here and MsgList
            // further down are registered under those nested type names.
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Chat.ChatList), new MultilingualChatList());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Checkbox), new MultilingualCheckbox());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Collapse), new MultilingualCollapse());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.ColorPicker), new MultilingualColorPicker());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.DatePicker), new MultilingualDatePicker());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.DatePickerRange), new MultilingualDatePickerRange());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Divider), new MultilingualDivider());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Dropdown), new MultilingualDropdown());
            // This key is AntdUI.In.FlowLayoutPanel, not System.Windows.Forms.FlowLayoutPanel, so
            // this entry does not cover the standard WinForms panel.
            MultiLanguageManager.RegisterControl(typeof(AntdUI.In.FlowLayoutPanel), new MultilingualFlowLayoutPanel());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.FlowPanel), new MultilingualFlowPanel());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.GridPanel), new MultilingualGridPanel());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.IconState), new MultilingualIconState());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Image3D), new MultilingualImage3D());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Input), new MultilingualInput());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.InputNumber), new MultilingualInputNumber());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Label), new MultilingualLabel());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Menu), new MultilingualMenu());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Chat.MsgList), new MultilingualMsgList());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Pagination), new MultilingualPagination());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Panel), new MultilingualPanel());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Progress), new MultilingualProgress());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Radio), new MultilingualRadio());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Rate), new MultilingualRate());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Segmented), new MultilingualSegmented());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Select), new MultilingualSelect());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.SelectMultiple), new MultilingualSelectMultiple());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Slider), new MultilingualSlider());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Spin), new MultilingualSpin());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.StackPanel), new MultilingualStackPanel());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Steps), new MultilingualSteps());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Switch), new MultilingualSwitch());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Table), new MultilingualTable());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.TabPage), new MultilingualTabPage());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Tabs), new MultilingualTabs());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Tag), new MultilingualTag());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Timeline), new MultilingualTimeline());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.TimePicker), new MultilingualTimePicker());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Tooltip), new MultilingualTooltip());
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Tree), new MultilingualTree());
            // AntdUI.Window is the base class of WindowBase, which is the form this library passes
            // to MultiLanguageManager.Apply.
            MultiLanguageManager.RegisterControl(typeof(AntdUI.Window), new MultilingualWindow());
            // PageHeader is the title bar that WindowBase docks at the top of the form, so its
            // text also has a registered handler.
            MultiLanguageManager.RegisterControl(typeof(AntdUI.PageHeader), new MultilingualPageHeader());
        }
    }
}
