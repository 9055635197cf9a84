/*
 * Manages browser extensions stored under an "Extension" folder beside the executable. Each
 * extension is kept as a zip package named by its id in Packages, extracted into a folder of the
 * same id in Extensions while it is enabled, and recorded in JSON files in Configs. The static
 * constructor resolves all paths. Init then loads the catalogs and enabled flags, and starts
 * background downloads for enabled catalog entries that have no package; the dictionaries stay
 * null until Init runs. Adding a local extension moves it through download, crx extraction and
 * folder validation, and ends by zipping the folder into Packages. Icons are cached as base64
 * text.
 */
using CommonLib;
using CommonLib.Files;
using BeldaNix.ExtensionMgr.Models;
using BeldaNix.ExtensionMgr.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace BeldaNix.ExtensionMgr
{
    /// <summary>
    /// 扩展帮助类
    /// </summary>
    public class ExtensionHelper
    {
        /// <summary>
        /// Root folder, resolved in the static constructor to "Extension" under the application
        /// startup path; every other path below is built from it.
        /// </summary>
        static string BaseFolder;
        /// <summary>
        /// Starts as a bare folder name and is replaced by a full path in the static constructor;
        /// it holds one "&lt;id&gt;.zip" package per extension, the source from which enabling
        /// extracts.
        /// </summary>
        static string PackagesFolder = "Packages";//扩展包
        static string ConfigsFolder = "Configs";//配置
        /// <summary>
        /// Public because other code reads it; holds one extracted folder per enabled extension,
        /// named by the extension id.
        /// </summary>
        public static string ExtensionsFolder = "Extensions";//扩展
        /// <summary>
        /// The JSON file names here only become full paths after ConfigsFolder has itself been made
        /// absolute, which is why the constructor combines ConfigsFolder before these.
        /// </summary>
        static string CenterExtensionsJsonPath = "center.json";
        static string LocalExtensionsJsonPath = "local.json";
        static string IconJsonPath = "icon.json";
        static string ConfigJsonPath = "config.json";
        /// <summary>
        /// Catalog of offered extensions keyed by id, read from center.json; it stays null when the
        /// read gives null, and code reading it checks for that.
        /// </summary>
        public static Dictionary<string, ExtensionInfo> CenterExtensions;
        /// <summary>
        /// Enabled flag per catalog id; it comes from ExtensionDeleteHelper's sync data rather than
        /// a file in Configs, and is written back through the same helper.
        /// </summary>
        static Dictionary<string, bool> CenterExtensionConfigs;
        /// <summary>
        /// User-added extensions keyed by id, persisted to local.json; Init replaces a null read
        /// with an empty dictionary.
        /// </summary>
        public static Dictionary<string, ExtensionInfo> LocalExtensions;
        /// <summary>
        /// Enabled flag per local extension id, persisted to config.json.
        /// </summary>
        static Dictionary<string, bool> LocalExtensionConfigs;
        /// <summary>
        /// Maps extension id to the base64 text of a resized icon, so GetExtensionIcon can skip a
        /// download or file read on later calls.
        /// </summary>
        static Dictionary<string, string> ExtensionIcons;
        /// <summary>
        /// Shared work list for the Init download threads; each thread locks on the queue itself
        /// before checking and dequeuing.
        /// </summary>
        static Queue<string> DownloadExtensionQU;
        /// <summary>
        /// Store download template; DownloadChromeExtension replaces the "#####" marker with the
        /// extension id to get the request for that extension's crx file.
        /// </summary>
        const string ChromeExtensionDownloadUrl = @"https://clients2.google.com/service/update2/crx?response=redirect&os=win&arch=x64&os_arch=x86_64&nacl_arch=x86-64&prod=chromecrx&prodchannel=&prodversion=127.0.6533.73&lang=zh-CN&acceptformat=crx2,crx3&x=id%3D#####%26installsource%3Dondemand%26uc";
        static ExtensionHelper()
        {
            BaseFolder = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Extension");
            // Order matters: Packages, Extensions and Configs are combined onto BaseFolder first,
            // so the JSON paths combined next end up inside the absolute Configs folder.
            PackagesFolder = System.IO.Path.Combine(BaseFolder, PackagesFolder);
            ExtensionsFolder = System.IO.Path.Combine(BaseFolder, ExtensionsFolder);
            ConfigsFolder = System.IO.Path.Combine(BaseFolder, ConfigsFolder);
            CenterExtensionsJsonPath = System.IO.Path.Combine(ConfigsFolder, CenterExtensionsJsonPath);
            LocalExtensionsJsonPath = System.IO.Path.Combine(ConfigsFolder, LocalExtensionsJsonPath);
            IconJsonPath = System.IO.Path.Combine(ConfigsFolder, IconJsonPath);
            ConfigJsonPath = System.IO.Path.Combine(ConfigsFolder, ConfigJsonPath);
            //复制基础文件
            if (!System.IO.Directory.Exists(PackagesFolder))
                System.IO.Directory.CreateDirectory(PackagesFolder);
            // Only the package and extracted-extension folders are created here, so the extract
            // and zip calls later always have an existing parent.
            if (!System.IO.Directory.Exists(ExtensionsFolder))
                System.IO.Directory.CreateDirectory(ExtensionsFolder);
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="funcTranslate"></param>
        public static void Init(Func<string, string> funcTranslate, Action<Control> funcChangeFont)
        {
            // The callbacks are registered first so that every LanguageHelper.Translate call
            // below, including those made from the download threads, uses them.
            LanguageHelper.SetTranslateFunc(funcTranslate, funcChangeFont);
            // A null read, for example when icon.json does not exist yet, becomes an empty
            // dictionary so the icon code can look up and add entries.
            ExtensionIcons = ReadJson<Dictionary<string, string>>(IconJsonPath);
            if (ExtensionIcons == null)
                ExtensionIcons = new Dictionary<string, string>();
            // The catalog is left null on a failed read; the whole download block below is then
            // skipped and CenterExtensionConfigs is never loaded.
            CenterExtensions = ReadJson<Dictionary<string, ExtensionInfo>>(CenterExtensionsJsonPath);

            if (CenterExtensions != null)
            {
                // A null result from the sync store is treated as no extension enabled.
                CenterExtensionConfigs = ExtensionDeleteHelper.ReadExtensionSyncData();
                if (CenterExtensionConfigs == null)
                    CenterExtensionConfigs = new Dictionary<string, bool>();

                DownloadExtensionQU = new Queue<string>();
                // Only flags set to true whose package zip is missing are queued. Example: flags
                // {a: true, b: false, c: true} with a.zip present queue only c. The loop walks the
                // flags, not the catalog, so an enabled id is fetched even when it has no catalog
                // entry.
                foreach (var item in CenterExtensionConfigs)
                {
                    if (item.Value && !File.Exists(PackagesFolder + "\\" + item.Key + ".zip"))
                        DownloadExtensionQU.Enqueue(item.Key);
                }
                if(DownloadExtensionQU.Count>0)
                {
                    //启用多线程进行 
                    int count = DownloadExtensionQU.Count < 3 ? DownloadExtensionQU.Count : 3;
                    for (int i = 0; i < count; i++)
                    {
                        // Each worker keeps taking ids from the shared queue until it is empty, so
                        // the ids are spread over the threads without being assigned in advance.
                        new Thread(new ParameterizedThreadStart((objList) =>
                        {
                            while (true)
                            {
                                string eId;
                                // Checking the count and dequeuing under one lock stops two
                                // workers from taking the same id or dequeuing from an empty
                                // queue; a worker exits as soon as it sees the queue empty.
                                lock (DownloadExtensionQU)
                                {
                                    if (DownloadExtensionQU.Count > 0)
                                        eId = DownloadExtensionQU.Dequeue();
                                    else return;
                                }
                                if (!string.IsNullOrEmpty(eId))
                                {
                                    try
                                    {
                                        // The sync helper supplies a format string whose {0}
                                        // receives the extension id.
                                        string url = string.Format(ExtensionDeleteHelper.GetExtensionURL(), eId);

                                        // The zip goes into Packages and is extracted straight
                                        // into Extensions/<id>, the same layout
                                        // SetExtensionEnableStatus uses, so a successful download
                                        // leaves the extension enabled on disk as well.
                                        string path = PackagesFolder + "\\" + eId + ".zip";
                                        string temp_path = ExtensionsFolder + "\\" + eId;
                                        // Outcome code: 0 means the download failed, 1 means it
                                        // downloaded but extraction failed, and 2 means both steps
                                        // succeeded.
                                        int flag = 0;


                                        if (new Utils.WebDownloadFile().DownloadFile(url, path,""))
                                        {
                                            flag = 1;
                                            if (SevenZipHelper.ExtractorFile(path, temp_path, out string errorMsg1))
                                                flag = 2;
                                        }
                                        // Picks the message from the outcome code, for example
                                        // flag 1 gives the "extractor failed" text, which is then
                                        // prefixed with the extension id.
                                        string msg = flag == 2 ? LanguageHelper.Translate("Download success and extractor success") : (flag == 1 ? LanguageHelper.Translate("Download success and extractor failed") : LanguageHelper.Translate("Download filed"));
                                        msg = LanguageHelper.Translate(msg);
                                        msg = string.Format(LanguageHelper.Translate("Extension[{0}]"), eId) + msg;
                                        // The outcome is only written to the console; no
                                        // dictionary or JSON file is updated. The empty catch
                                        // below drops an exception for this id so the worker moves
                                        // on to the next one.
                                        Console.WriteLine(msg);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        })) { IsBackground = true }.Start();
                    }
                   
                }
            }
                



            // A missing or unreadable local.json becomes an empty dictionary, so AddLocalExtension
            // and RemoveLocalExtension can use it without null checks.
            LocalExtensions = ReadJson<Dictionary<string, ExtensionInfo>>(LocalExtensionsJsonPath);
            if (LocalExtensions == null)
                LocalExtensions = new Dictionary<string, ExtensionInfo>();

            // Same fallback for the local enabled flags; SetExtensionEnableStatus indexes this
            // dictionary directly.
            LocalExtensionConfigs = ReadJson<Dictionary<string, bool>>(ConfigJsonPath);
            if (LocalExtensionConfigs == null)
                LocalExtensionConfigs = new Dictionary<string, bool>();

        }
        /// <summary>
        /// Replaces the in-memory catalog with the fixed list below and writes it to center.json;
        /// each key is the same id as the entry's EId.
        /// </summary>
        private static void SaveExtensions()
        {
            CenterExtensions = new Dictionary<string, ExtensionInfo>();
            CenterExtensions.Add("dbjldigbjceebginhcnmjnigbocicokh", new ExtensionInfo() { EId = "dbjldigbjceebginhcnmjnigbocicokh", Name = "1688.com 以图搜货", Description = "1688.com、阿里巴巴、速卖通、淘宝等电商网站上通过图片搜索同。", Author = "TB", Icon = "https://lh3.googleusercontent.com/2CviRMyCoOwhsGhlGRhT2JsfgahWU0ECREaIyowKkmY1JXaVv0c6rWxXEKO_qX9RwijrcuVd5pUQ9oUXAkA1UiTShzg=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("gfggjaccafhcbfogfkogggoepomehbjl", new ExtensionInfo() { EId = "gfggjaccafhcbfogfkogggoepomehbjl", Name = "AdGuard 广告拦截器 (Beta)", Description = "一款无与伦比的广告拦截扩展，用以对抗各式广告与弹窗。可以拦截 Facebook、YouTube 和其它所有网站的广告。", Author = "adguard.com", Icon = "https://lh3.googleusercontent.com/UCdmOAbDghCTnx91WPs7yfkI9UxqjykOo0jiU7T_W0NuhKropdz06mnNkfd3mDdGk2c2oQsqzmqGFgnzL6jcxXpYEw=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("lenipkahddombkldhfmcnnjakmcepdlk", new ExtensionInfo() { EId = "lenipkahddombkldhfmcnnjakmcepdlk", Name = "AliPrice卖家助手", Description = "AliPrice以图搜货神器可以让你轻松地在跨境电商网站上找到同款货源。", Author = "AliPrice.com", Icon = "https://lh3.googleusercontent.com/oT85Vqj5okgYueSnJszwCzbVFYJilUkX3TUJr_5tWlBVRUoRGz13SeUYeqdUxA5RPX0OjuxkhgqqoxuUYw556z7uIfw=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("nhfmioilpglanakdpomfobcmbkbjedha", new ExtensionInfo() { EId = "nhfmioilpglanakdpomfobcmbkbjedha", Name = "AliPrice亚马逊购物助手", Description = "AliPrice.com - 您的亚马逊产品价格追踪器。", Author = "AliPrice.com", Icon = "https://lh3.googleusercontent.com/1AypPM6-nY6hFK1D4hyP5Q5c_c73s5XR_W7XmHXJHMUtbwjSPfyc769kG1KOlH8wMPxAEJtiAEP4mbV-SSoFZBcTx_w=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("mafpfjnpmblneioebkpdjlledcopckld", new ExtensionInfo() { EId = "mafpfjnpmblneioebkpdjlledcopckld", Name = "AsinSeed - 最靠谱的亚马逊关键词反查工具", Description = "AsinSeed - 您亚马逊Listing优化、CPC广告投放背后的关键词引擎。", Author = "www.asinseed.com", Icon = "https://lh3.googleusercontent.com/CIfwEuGcBCFaWcXhbhMVZjDjoxdV1o7HM4afeK1rTCUQsbMUyUC2EUdnzXg4admRLnP_YI_TRSBbx6P6TSzPQ7ynoQ=w128-h128-e365-rj-sc0x00ffffff" });

            CenterExtensions.Add("dephbpajmknbniclommefdlnflkfnpgh", new ExtensionInfo() { EId = "dephbpajmknbniclommefdlnflkfnpgh", Name = "BigTracker 选品酷", Description = "专为亚马逊卖家打造的商品调研、关键词调研及销售预测工具。分分钟找出有利可寻的产品及竞争对手的关键词。", Author = "www.bqool.com", Icon = "https://lh3.googleusercontent.com/jobN7IJsrvVDVQLJSD0JogVcYzjdAPZZMLc3wkzb_bdMEChDMKc8mQ7FrPSis1p6q9pTX6oTOmWXI7z-lPpAwYJpNA=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("pehaalcefcjfccdpbckoablngfkfgfgj", new ExtensionInfo() { EId = "pehaalcefcjfccdpbckoablngfkfgfgj", Name = "Block image", Description = "Block images and videos.", Author = "sample-author-a", Icon = "https://lh3.googleusercontent.com/72dblYhGENWIwtcj87l-Y0SaeBbY0va-Z07IXdfgYdF9IAFRNtlK3APmbYTLm6XtzLToo-ShP8hPlmpWz2Veqbv64w=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("leamnhmoommgnllbfchimmjblecjgoad", new ExtensionInfo() { EId = "leamnhmoommgnllbfchimmjblecjgoad", Name = "EarData - 亚马逊卖家助手", Description = "在 Amazon Listing 列表页获取每种产品的重要数据, 帮您发现利润潜力最大的产品", Author = "ear-data.com", Icon = "https://lh3.googleusercontent.com/0WZMWV2PC6q6azfV7aX_Rrmh4Y1HeBRP1-T9Rpr8NyPYt--KkccLHnObndSi0i0xnmwRS8m46MRb33l7qRAjOV190Q=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("kmpjiibmaciallljhjabcfbhdbhcebhm", new ExtensionInfo() { EId = "kmpjiibmaciallljhjabcfbhdbhcebhm", Name = "EasyYa易芽选品 - 亚马逊大数据选品&运营工具", Description = "深耕大数据和人工智能技术，看市场、选产品、跟竞品、找关键词，帮助卖家全面制定精准的运营策略。", Author = "easyya.com", Icon = "https://lh3.googleusercontent.com/aU1GHVdUsKRdy828cv8q3imUJn56LPr7aio5uxqxMYPsNNcC7DPEQsv2XrcynJW6lx1mkXW4Zz0hbV18_rEPpMw96w=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("clgficggccelgifppbcaepjdkklfcefd", new ExtensionInfo() { EId = "clgficggccelgifppbcaepjdkklfcefd", Name = "EazyBe: Powering Whatsapp Web for Work Free", Description = "Quick Replies, Follow-ups, CRM for Sales, Sort Chats, Reminders, Send messages without saving numbers inside WhatsApp Web!", Author = "Eazybe.com", Icon = "https://lh3.googleusercontent.com/mPro6k1sdW3XWNKTyxsjVDF6U4QDRf4KyXZqOTWaelmNsxvavNnql_Ps7C30jodqOhy5K9Lyauwea9fZOLkXLz6YhVo=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("nkbihfbeogaeaoehlefnkodbefgpgknn", new ExtensionInfo() { EId = "nkbihfbeogaeaoehlefnkodbefgpgknn", Name = "MetaMask", Description = "以太坊浏览器插件", Author = "metamask.io", Icon = "https://lh3.googleusercontent.com/QW0gZ3yugzXDvTANa5-cc1EpabQ2MGnl6enW11O6kIerEaBQGOhgyUOvhRedndD9io8RJMmJZfIXq1rMxUsFHS2Ttw=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("polimfnpchnjgnllkdofcajmlkddpeoc", new ExtensionInfo() { EId = "polimfnpchnjgnllkdofcajmlkddpeoc", Name = "Seller+", Description = "从速卖通、亚马逊、eBay、1688、虾皮，等8个电商平台下载图片甚至视频，并可对图片进行批量修改、打包下载", Author = "ECSS", Icon = "https://lh3.googleusercontent.com/d-F_BwRjYS4zqLNYdEWqLzof_nHkplS8dtB3X5iscVVXTpHnFW2-Ppbo4c_GQljZpbwe3KFcQvvzduA8r--D2Z_Z2A=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("hblfamjdifnhiioifbfamlnkjfenhfed", new ExtensionInfo() { EId = "hblfamjdifnhiioifbfamlnkjfenhfed", Name = "SellerMotor", Description = "助你轻松掌握海量Amazon数据及最新产品市场情报", Author = "sellermotor.com", Icon = "https://lh3.googleusercontent.com/HDUZH5Mqej3CcSkgEmpPjP2vQd0xVGGntBEiFBV6jmtRKCyFKpoxxLrbUdqS7rX59Zr9cgE-MCOUt4RYr-x18VZuYA=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("lholmjphdehllbpdoiejoolbejkjcpba", new ExtensionInfo() { EId = "lholmjphdehllbpdoiejoolbejkjcpba", Name = "Shopee Fans - 虾皮卖家助手", Description = "shopeefans.com - 虾皮卖家助手，一键铺货，高效运营，帮助卖家快速掘金东南亚。", Author = "shopeefans.com", Icon = "https://lh3.googleusercontent.com/UfK_uiAUoo082wdcDsHlEauK7XClTV7I5LPV9AHO4ahf3ScXwYTnbyYtgE-Za1FGSumOj0O4TNs3-NMoMH0pHUXGVA=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("elglapmnjgilhlbfjogkgfledogdkmol", new ExtensionInfo() { EId = "elglapmnjgilhlbfjogkgfledogdkmol", Name = "Sif — 亚马逊Listing和广告优化", Description = "Sif对亚马逊站内流量实现无死角全覆盖，精准查询每个产品的自然搜索、PPC广告、Deal(活动)、搜索推荐和关联流量，并锁定每个产品的主要流量词和精准长尾词，帮助卖家洞察不同竞品、不同变体的流量来源，据此优化自己的Listing和调整竞争策略", Author = "Sif", Icon = "https://lh3.googleusercontent.com/1ZpRQP9mb_o573rMTJ6JqO9Zye8Q8DE3IT0p-jRBpMRPH4CW_r1Levj96u7WUeCvDkczuzMyQ3J648pqhPqUzEpJ=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("heogilejknffekkbjdjmoamaehdblmnc", new ExtensionInfo() { EId = "heogilejknffekkbjdjmoamaehdblmnc", Name = "WASender Free Plugin", Description = "WhatsApp Enhancements - Send personalised messages using Excel, Images with caption, Auto-reply, Download contacts, privacy & more", Author = "wasender.com", Icon = "https://lh3.googleusercontent.com/1AfjiFZqjyb-XyC9dNzDflV5ogvFRDvmTPSf6mRrJxFJSF4G-QRPUwemsdboQTv6xFHMfH91VuEkrdP8Y5Lzk8sA=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("lbjgmhifiabkcifnmbakaejdcbikhiaj", new ExtensionInfo() { EId = "lbjgmhifiabkcifnmbakaejdcbikhiaj", Name = "非官方的WhatsApp群发小工具", Description = "一键启动定制化WhatsApp消息批量发送，帮您利用WhatsApp营销快速触达大量陌生客户，有效建立连接。", Author = "sample-author-b", Icon = "https://lh3.googleusercontent.com/Bfsv1TavHhaGe6i0kMKSAJMPDgIsfA68YFJF5pZRldcR04R820G_WExJzy0KOcEqgzbya3wsSvDnYPrin6162fhLDto=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("ohndmfaecddmecehfdidjhncfdajjeed", new ExtensionInfo() { EId = "ohndmfaecddmecehfdidjhncfdajjeed", Name = "领星ERP助手", Description = "自动获取交易及流量数据，助力您高效工作", Author = "领星", Icon = "https://lh3.googleusercontent.com/y_GqZP4NhtYTexbeISgoi3XiZTAEdelsQbYpVvGDZ6ptc542sVfV6ZF8id8tHiyh0uddH16hZQx24LFP5nGeanrL9A=w128-h128-e365-rj-sc0x00ffffff" });

            CenterExtensions.Add("fphfjnoofajmjegmgdonaedncbgmbcpm", new ExtensionInfo() { EId = "fphfjnoofajmjegmgdonaedncbgmbcpm", Name = "鸥鹭 - 亚马逊大数据选品&流量运营工具", Description = "基于大数据和人工智能技术，帮助亚马逊卖家发现潜力市场，开发创新产品，发现优质关键词，提高Listing流量", Author = "oalur.com", Icon = "https://lh3.googleusercontent.com/ct9Sop9GKRMIeW5Vw8R6guV-DA8XECRwc_kitPZ_3Ihbj0lpuXT2ViC7Ry9TkBaYL96kSD_7S-cGQFKUakTpQvMc3g=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("diagaenpkdokkbgkaggafnkbgdoceeed", new ExtensionInfo() { EId = "diagaenpkdokkbgkaggafnkbgdoceeed", Name = "赛狐-亚马逊数据助手", Description = "自动获取亚马逊后台数据报告，专业安全的亚马逊数据分析利器！", Author = "赛狐-Sellfox", Icon = "https://lh3.googleusercontent.com/70SPiH9YAYikONcwyuSGQz5SU5jyuDIcRFp2G3rGBEu5VqNY-KqVD9eisTqknLqhPzzulNpts8MMvKTsDLMjs4Lk5ss=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("njlllopbaodhdhmjapohbblkimbchhkk", new ExtensionInfo() { EId = "njlllopbaodhdhmjapohbblkimbchhkk", Name = "速卖通按图片搜索", Description = "寻找价格较低的最佳供应商", Author = "AliChrome", Icon = "https://lh3.googleusercontent.com/w7HPEWhA2gIT9lq_F8aWVNap-Cyxqh1NPiMIgSg1XLFWqjEYJgvKFxCl_YuvHQYPecr_0h2rL-1ncVku6hwWXFm7PA=w128-h128-e365-rj-sc0x00ffffff" });
            CenterExtensions.Add("gacfggacdlboibfpfajebpbncipchhma", new ExtensionInfo() { EId = "gacfggacdlboibfpfajebpbncipchhma", Name = "虾皮贝分析(Tiktok shop 零成本创业)", Description = "永久免费提供虾皮选品数据参考,包括:产品上架日期,销售飙升情况等～关注微信公众号-店小生 不仅可有数据服务，还有东南亚当地现货分销货源，本土网上批发，特别适合TIKTOK SHOP卖家 0成本创业", Author = "www.shopsbu.com", Icon = "https://lh3.googleusercontent.com/YwIHN1XvgKG9MVO-ix0e-TlagS8GSMi7_D4Nq71DFx7EZwE8W4848-WdizLwXdYEGfUj8NaMT-6YfnWwUio6Do2V=w128-h128-e365-rj-sc0x00ffffff" }); ;
            CenterExtensions.Add("jmfcdankfkdfaplmnjecnibgflndgopk", new ExtensionInfo() { EId = "jmfcdankfkdfaplmnjecnibgflndgopk", Name = "亚马逊卖家后台运营数据看板", Description = "亚马逊卖家后台运营数据看板 – 卖家销售数据一目了然", Author = "tool4seller.com", Icon = "https://lh3.googleusercontent.com/OV1-h7-lnYM-oqfAm7DEcEtgcCm0bOzuTyo3NrP24ndZQpW-6UtQyzFH6jRahW8QOwWom2trhrqsDeSnWJlyPkKg=w128-h128-e365-rj-sc0x00ffffff" });

            // Written through SaveJson, so it takes the shared write lock.
            SaveCenterExtensions();
        }
        //check
        public static bool CheckExtensionExist(string eid, bool isLocalExtension, out string path)
        {
            // The out path is assigned first so it is set on every return. It is filled in only
            // when the id is in the chosen catalog, and the result is true only when that zip also
            // exists.
            path = "";
            if (!string.IsNullOrEmpty(eid))
            {
                if (isLocalExtension)
                {
                    if (LocalExtensions != null && LocalExtensions.TryGetValue(eid, out ExtensionInfo _e))
                    {
                        path = PackagesFolder + "\\" + eid + ".zip";
                        return File.Exists(path);
                    }
                }
                else
                {
                    if (CenterExtensions != null && CenterExtensions.TryGetValue(eid, out ExtensionInfo _e))
                    {
                        path = PackagesFolder + "\\" + eid + ".zip";
                        return File.Exists(path);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 设置扩展状态
        /// </summary>
        /// <param name="eid"></param>
        /// <param name="isLocalExtension"></param>
        public static void SetExtensionEnableStatus(string eid, bool isLocalExtension, bool status)
        {
            // An empty id makes the call do nothing, including skipping the save.
            if (!string.IsNullOrEmpty(eid))
            {
                // Enabling extracts Packages/<id>.zip into Extensions/<id> and then sets the flag
                // to true, adding the entry when it is missing.
                if (status)
                {
                    string source = PackagesFolder + "\\" + eid + ".zip";
                    string target = ExtensionsFolder + "\\" + eid;
                    SevenZipHelper.ExtractorFile(source, target, out string error);
                    if (isLocalExtension)
                    {
                        if (LocalExtensionConfigs.ContainsKey(eid))
                            LocalExtensionConfigs[eid] = true;
                        else LocalExtensionConfigs.Add(eid, true);
                    }
                    else
                    {
                        if (CenterExtensionConfigs.ContainsKey(eid))
                            CenterExtensionConfigs[eid] = true;
                        else CenterExtensionConfigs.Add(eid, true);
                    }
                }
                else
                {
                    // Disabling deletes the extracted folder recursively but keeps the package
                    // zip, so enabling again needs no new download.
                    string target = ExtensionsFolder + "\\" + eid;
                    if (Directory.Exists(target))
                        Directory.Delete(target, true);
                    if (isLocalExtension)
                    {
                        // Disabling only changes an existing entry; an unknown id gets no entry,
                        // which GetExtensionEnableStatus already reads as false.
                        if (LocalExtensionConfigs.ContainsKey(eid))
                            LocalExtensionConfigs[eid] = false;
                    }
                    else
                    {
                        if (CenterExtensionConfigs.ContainsKey(eid))
                            CenterExtensionConfigs[eid] = false;
                    }
                }
                // Only the side that was touched is persisted: local flags go to config.json and
                // catalog flags go to the sync store.
                SaveExtensionConfig(isLocalExtension);
            }
        }
        /// <summary>
        /// 获取扩展状态
        /// </summary>
        /// <param name="eid"></param>
        /// <param name="isLocalExtension"></param>
        /// <returns></returns>
        public static bool GetExtensionEnableStatus(string eid, bool isLocalExtension)
        {
            // Gives false for an empty id, an id with no flag, or before Init has loaded the flag
            // dictionaries.
            if (!string.IsNullOrEmpty(eid))
            {
                if (isLocalExtension)
                {
                    if (LocalExtensionConfigs != null && LocalExtensionConfigs.TryGetValue(eid, out bool _status))
                    {
                        return _status;
                    }
                }
                else
                {
                    if (CenterExtensionConfigs != null && CenterExtensionConfigs.TryGetValue(eid, out bool _status))
                    {
                        return _status;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 获取扩展图标
        /// </summary>
        /// <param name="eid"></param>
        /// <returns></returns>
        public static Image GetExtensionIcon(string eid, string iconUrl)
        {
            if (!string.IsNullOrEmpty(eid))
            {
                // The cache is tried first; the cached value is base64 text, and a failed decode
                // falls through to loading the icon again from iconUrl.
                if (ExtensionIcons != null && ExtensionIcons.TryGetValue(eid, out string url) && !string.IsNullOrEmpty(url))
                {
                    Image image = null;
                    string error = null;
                    if (CommonLib.ImageHelper.Base64ToImage(url, ref image, ref error))
                        return image;
                }
            }
            if (!string.IsNullOrEmpty(iconUrl))
            {
                Image t = null;
                // Text starting with "http" in any case is downloaded; any other text is treated
                // as a local file path, such as the manifest icon path that CheckFolderExtension
                // builds.
                if (iconUrl.StartsWith("http", StringComparison.InvariantCultureIgnoreCase))
                {
                    try
                    {
                        // The response is read whole and closed, so it does not hold one of the host's
                        // two connections and block the package downloads from the same server.
                        Image img = Image.FromStream(new MemoryStream(new WebClient().DownloadData(iconUrl)));
                        if (img != null)
                            t = img;
                    }
                    catch { }
                }
                else if (File.Exists(iconUrl))
                {
                    // Image.FromFile keeps the file locked while the image is alive; disposing t
                    // after resizing releases the file.
                    Image img = Image.FromFile(iconUrl);
                    if (img != null)
                        t = img;
                }
                if (t != null)
                {
                    // The image is scaled to 32 pixels wide, keeping its aspect ratio. Example:
                    // 128x128 gives 32x32 and 200x100 gives 32x16. If integer division gives zero,
                    // as for 100x2, the height falls back to 32.
                    int newHeight = t.Height * 32 / t.Width;
                    if (newHeight <= 0)
                        newHeight = 32;
                    var img = CommonLib.ImageHelper.ResizeImage(t, 32, newHeight);
                    t.Dispose();
                    string base64 = null;
                    string error = null;
                    // The resized icon, not the original, is cached, so the icon file stays small
                    // and later calls decode only a 32-pixel-wide image.
                    if (CommonLib.ImageHelper.ImageToBase64(img, ref base64, ref error))
                    {
                        if (ExtensionIcons == null)
                            ExtensionIcons = new Dictionary<string, string>();
                        // An entry already stored for the id is kept; only ids with no cache entry
                        // are added.
                        if (!ExtensionIcons.ContainsKey(eid))
                            ExtensionIcons.Add(eid, base64);
                        // icon.json is rewritten after each encoding, keeping the cache on disk in
                        // step with memory.
                        SaveExtensionIcon();
                    }
                    // The caller receives the resized image and owns it; the source image has
                    // already been disposed.
                    return img;
                }
            }
            return null;
        }
        /// <summary>
        /// 保存扩展配置
        /// </summary>
        /// <param name="isLocalExtension"></param>
        private static void SaveExtensionConfig(bool isLocalExtension)
        {
            // Local flags are saved as a plain dictionary file.
            if (isLocalExtension)
            {
                SaveJson(LocalExtensionConfigs, ConfigJsonPath);
            }
            else
            {
                // Catalog flags are serialized to a JSON string and handed to the sync helper;
                // Init reads them back through ReadExtensionSyncData.
                ExtensionDeleteHelper.UpdateExtensionSyncData(JsonConvert.SerializeObject(CenterExtensionConfigs));
            }
        }
        public static void Test()
        {

        }


        /// <summary>
        /// 移除扩展
        /// </summary>
        /// <param name="eid"></param>
        /// <returns></returns>
        internal static bool RemoveLocalExtension(string eid)
        {
            // IsValidExtensionId keeps eid a single file name, so the zip and folder paths built
            // from it stay direct children of Packages and Extensions.
            if (IsValidExtensionId(eid) && LocalExtensions.ContainsKey(eid))
            {
                if (LocalExtensionConfigs.ContainsKey(eid))
                    LocalExtensionConfigs.Remove(eid);
                // The flag is saved, then the catalog entry is removed and saved, then the package
                // and extracted folder are deleted; the result is true once the id was known,
                // whatever the deletions do.
                SaveConfigJson();
                LocalExtensions.Remove(eid);
                SaveLocalExtensions();

                string path = PackagesFolder + "\\" + eid + ".zip";
                string temp_path = ExtensionsFolder + "\\" + eid;
                CommonLib.Files.FileHelper.DeleteFile(path);
                CommonLib.Files.FileHelper.DeleteDirectory(temp_path, true, false, false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 添加本地扩展
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        internal static bool AddLocalExtension(ExtensionEntity entity, out string error)
        {
            // Failures are reported through error with translated text and a false return; nothing
            // is added unless every stage passes.
            if (entity == null)
            {
                error = LanguageHelper.Translate("The extension information is null!");
                return false;
            }
            if (!IsValidExtensionId(entity.ID))
            {
                error = LanguageHelper.Translate("Failed to get the extension information!");
                return false;
            }
            // These flags record whether a stage produced a temporary file or folder, so the next
            // stage deletes it. User-supplied crx files and folders are left in place.
            bool isDeleteedPath = false;
            bool isDeleteedFolder = false;
            // The stages chain by rewriting Source. A store URL is downloaded to a temp crx and
            // becomes File; the file is extracted to a temp folder and becomes Folder; the folder
            // is validated and zipped into Packages. An entity that starts as Folder runs only the
            // last stage.
            if (entity.Source == SourceEnum.Url)
            {
                if (!DownloadChromeExtension(entity.ID, entity.Name, out string _localSavePath, out error))
                {
                    return false;
                }
                entity.Source = SourceEnum.File;
                entity.Path = _localSavePath;
                isDeleteedPath = true;
            }
            if (entity.Source == SourceEnum.File)
            {
                if (!CheckCrxExtension(entity.Path, entity.ID, isDeleteedPath, out string _folder, out error))
                {
                    return false;
                }
                entity.Source = SourceEnum.Folder;
                entity.Folder = _folder;
                isDeleteedFolder = true;
            }
            if (entity.Source == SourceEnum.Folder)
            {
                if (!CheckFolderExtension(entity.Folder, entity.ID, isDeleteedFolder, out error))
                {
                    return false;
                }
            }
            // Dictionary.Add throws for an id that is already present, so callers must check
            // LocalExtensions before adding. The new entry is saved to local.json straight away.
            LocalExtensions.Add(entity.ID, new ExtensionInfo { EId = entity.ID, Name = entity.Name, Description = entity.Description, Icon = entity.Icon });
            SaveLocalExtensions();
            error = "";
            return true;
        }
        /// <summary>
        /// 检查chrome扩展链接
        /// </summary>
        /// <param name="url"></param>
        /// <param name="title"></param>
        /// <param name="description"></param>
        /// <param name="image"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        internal static bool CheckChromeExtension(string url, out string title, out string description, out string image, out string id, out string error)
        {
            // All out values start as empty strings, so each one is set on every return.
            error = image = id = description = title = "";
            // Only store detail pages are accepted; anything else returns false before any request
            // is made.
            if (!CheckChromeExtensionUrlVaild(url, out error))
            {
                return false;
            }
            // An empty page body gives error code 1 in the message.
            string html = CommonLib.Net.RequestHelper.HttpGet(url, null, ref error);
            if (string.IsNullOrEmpty(html))
            {
                error = LanguageHelper.Translate("Failed to get the extension information!") + string.Format(LanguageHelper.Translate("（{0}）"), 1);
                return false;
            }
            // Collects Open Graph meta tags from the page; the tag text is normalized first so
            // that attributes split over lines or tabs still match.
            string pattern = @"<meta property=""og:.*?"">";
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant);
            // Tabs are removed, CRLF becomes a space, and each pair of spaces becomes one in a
            // single pass, so four spaces end up as two.
            MatchCollection matchs = regex.Matches(html.Replace("\t", "").Replace("\r\n", " ").Replace("  ", " "));
            if (matchs != null)
            {
                Dictionary<string, string> pairs = new Dictionary<string, string>();
                string _content = "";
                foreach (Match match in matchs)
                {
                    try
                    {
                        // Trace: <meta property="og:title" content="Foo"> loses the prefix to give
                        // title" content="Foo">, then its last two characters to give title"
                        // content="Foo, then splits into key "title" and value "Foo". A tag
                        // without a content part throws on values[1], and the catch skips that
                        // tag. The first tag seen for a key wins.
                        _content = match.Value.Trim().Substring(@"<meta property=""og:".Length);
                        _content = _content.Substring(0, _content.Length - 2);
                        string[] values = _content.Split(new string[] { @""" content=""" }, StringSplitOptions.None);
                        if (!pairs.ContainsKey(values[0]))
                            pairs.Add(values[0], values[1]);
                    }
                    catch { }
                }
                // A missing title, description or image records error code 3, but the method
                // carries on and can still return true with that text in error.
                if (!pairs.TryGetValue("title", out title) || !pairs.TryGetValue("description", out description) || !pairs.TryGetValue("image", out image))
                    error = LanguageHelper.Translate("Failed to get the extension information!") + string.Format(LanguageHelper.Translate("（{0}）"), 3);
                //存在url也需要判断
                if (pairs.TryGetValue("url", out string s_url))
                {
                    if (url.IndexOf(s_url, StringComparison.InvariantCultureIgnoreCase) > -1)
                    {

                    }
                    else
                    {
                        url = s_url;
                    }
                }
            }
            else
            {
                error = LanguageHelper.Translate("Failed to get the extension information!") + string.Format(LanguageHelper.Translate("（{0}）"), 2);
            }
            // The id is the last non-empty path segment before any query. Example:
            // ".../detail/some-name/abcdef?hl=en" gives "abcdef".
            id = url.Split(new char[] { '?' })[0].Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries).Last();
            // An id that cannot serve as a file name clears id and gives error code 4.
            if (!IsValidExtensionId(id))
            {
                id = "";
                error = LanguageHelper.Translate("Failed to get the extension information!") + string.Format(LanguageHelper.Translate("（{0}）"), 4);
                return false;
            }
            return true;
        }
        private static bool IsValidExtensionId(string eid)
        {
            // Rejects empty, ".", ".." and any character that is invalid in a file name, path
            // separators included, so an accepted id can be used as a single file or folder name.
            return !string.IsNullOrEmpty(eid) && eid != "." && eid != ".." && eid.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }
        /// <summary>
        /// 检查谷歌扩展的下载链接是否有效
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        internal static bool CheckChromeExtensionUrlVaild(string url, out string error)
        {
            // The prefix check ignores case because it lowercases the URL; both the older and
            // newer store detail addresses are allowed.
            if (!string.IsNullOrEmpty(url) && (url.ToLower().StartsWith("https://chrome.google.com/webstore/detail/") || url.ToLower().StartsWith("https://chromewebstore.google.com/detail/")))
            {
                error = "";
                return true;
            }
            error = LanguageHelper.Translate("The url of chrome extension is invalid!");
            return false;
        }
        /// <summary>
        /// 根据id获取chrome扩展下载链接
        /// </summary>
        /// <param name="eid"></param>
        /// <returns></returns>
        internal static bool DownloadChromeExtension(string eid, string name, out string localSavePath, out string error)
        {
            // The crx is saved in the temp folder as "<id>.crx", the path AddLocalExtension passes
            // on to CheckCrxExtension.
            string url = ChromeExtensionDownloadUrl.Replace("#####", eid);
            localSavePath = Path.Combine(Path.GetTempPath(), eid + ".crx");
            var down = new BeldaNix.ExtensionMgr.Utils.DownloadFileHelper(url, localSavePath);
            // Success is judged only by whether the file exists when StartDownloadWithParam
            // returns; no result from the helper is checked.
            down.ShowDownloadForm = true;
            down.StartDownloadWithParam(name);
            if (!File.Exists(localSavePath))
            {
                error = LanguageHelper.Translate("Failed to download chrome extension!");
                return false;
            }
            error = "";
            return true;
        }
        /// <summary>
        /// 检查crx文件（解压会后的文件夹路径）
        /// </summary>
        /// <param name="crx_path">crx文件路径</param>
        /// <param name="temp_path">文件解压会后的文件夹路径</param>
        /// <param name="error">错误信息</param>
        /// <returns></returns>
        internal static bool CheckCrxExtension(string crx_path, string id, bool deleteFile, out string temp_path, out string error)
        {
            // The out folder is assigned as soon as it is known, so on success the caller receives
            // temp/<id> to validate and later delete.
            temp_path = error = "";
            try
            {
                if (!File.Exists(crx_path))
                {
                    error = LanguageHelper.Translate("The compressed file does not exist!");
                    return false;
                }
                temp_path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), id);
                // A file ending in .crx in any case is copied to "<id>.zip" in the temp folder and
                // extracted from that copy; the copy is removed in the inner finally. Other
                // archives are extracted directly.
                if (crx_path.ToUpper().EndsWith(".CRX"))
                {
                    string tempFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), id + ".zip");
                    try
                    {
                        File.Copy(crx_path, tempFile);
                        if (!SevenZipHelper.ExtractorFile(tempFile, temp_path, out error))
                        {
                            return false;
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        CommonLib.Files.FileHelper.DeleteFile(tempFile);
                    }
                }
                else
                {
                    if (!SevenZipHelper.ExtractorFile(crx_path, temp_path, out error))
                    {
                        return false;
                    }
                }
                error = "";
                return true;
            }
            catch (Exception ex)
            {
                error = string.Format(LanguageHelper.Translate("Excention error({0}): {1}"), 3, ex.Message);
                return false;
            }
            finally
            {
                // The source is deleted on every exit, success or failure, but only when the
                // caller says it is temporary, which AddLocalExtension does for a downloaded crx.
                if (deleteFile)
                    CommonLib.Files.FileHelper.DeleteFile(crx_path);
            }
        }
        /// <summary>
        /// 检查crx文件
        /// </summary>
        /// <param name="crx_path">crx文件路径</param>
        /// <param name="title">扩展标题</param>
        /// <param name="description">扩展描述</param>
        /// <param name="image">扩展图片路径</param>
        /// <param name="error">错误信息</param>
        /// <returns></returns>
        internal static bool CheckCrxExtension(string crx_path, out string title, out string description, out string image, out string error)
        {
            // This overload only previews an archive: it extracts into a new temp folder and reads
            // the manifest, without touching Packages or the dictionaries.
            error = title = description = image = "";
            try
            {
                if (!File.Exists(crx_path))
                {
                    error = LanguageHelper.Translate("The compressed file does not exist!");
                    return false;
                }
                // A fresh GUID in "N" format (32 hex digits, no hyphens) gives each preview its
                // own folder, so repeated previews of the same file do not collide.
                string temp_path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                if (crx_path.ToUpper().EndsWith(".CRX"))
                {
                    string tempFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), string.Format("{0:N}.zip", Guid.NewGuid()));
                    try
                    {
                        File.Copy(crx_path, tempFile);
                        if (!SevenZipHelper.ExtractorFile(tempFile, temp_path, out error))
                        {
                            return false;
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        CommonLib.Files.FileHelper.DeleteFile(tempFile);
                    }
                }
                else
                {
                    if (!SevenZipHelper.ExtractorFile(crx_path, temp_path, out error))
                    {
                        return false;
                    }
                }
                // Title, description and icon path are read from the extracted manifest; the icon
                // path points inside the temp folder.
                if (!CheckFolderExtension(temp_path, out title, out description, out image, out error))
                {
                    return false;
                }
                error = "";
                return true;
            }
            catch (Exception ex)
            {
                error = string.Format(LanguageHelper.Translate("Excention error({0}): {1}"), 2, ex.Message);
                return false;
            }
        }
        /// <summary>
        /// 检查文件夹扩展
        /// </summary>
        /// <param name="path">文件夹路径</param>
        /// <param name="error">错误信息</param>
        /// <returns></returns>
        internal static bool CheckFolderExtension(string path, string id, bool deletePath, out string error)
        {
            try
            {
                // Validation runs before zipping, so a folder without a readable manifest never
                // produces a package.
                if (!CheckFolderExtension(path, out string title, out string description, out string image, out error))
                {
                    return false;
                }
                // This zip is the package that SetExtensionEnableStatus later extracts into
                // Extensions/<id>; an existing zip at that path is handled by the compression
                // helper.
                CommonLib.CompressionHelper.ZipFolderFiles(path, System.IO.Path.Combine(PackagesFolder, id + ".zip"));
                error = "";
                return true;
            }
            catch (Exception ex)
            {
                // Error code 1 includes the stack trace as well as the message.
                error = string.Format(LanguageHelper.Translate("Excention error({0}): {1}"), 1, ex.Message+ex.StackTrace);
                return false;
            }
            finally
            {
                // The folder is deleted on every exit when it was a temporary extraction, even if
                // validation or zipping failed.
                if (deletePath)
                    CommonLib.Files.FileHelper.DeleteDirectory(path, true, false, false);
            }
        }
        /// <summary>
        /// 检查文件夹扩展
        /// </summary>
        /// <param name="path">文件夹路径</param>
        /// <param name="title">扩展标题</param>
        /// <param name="description">扩展描述</param>
        /// <param name="image">扩展图片路径</param>
        /// <param name="error">错误信息</param>
        /// <returns></returns>
        internal static bool CheckFolderExtension(string path, out string title, out string description, out string image, out string error)
        {
            // Requires an existing folder with a manifest.json; the parse throws on malformed
            // JSON, and that exception reaches the callers' catch blocks.
            error = title = description = image = "";
            if (!Directory.Exists(path))
            {
                error = LanguageHelper.Translate("The directory does not exist!");
                return false;
            }
            if (!File.Exists(System.IO.Path.Combine(path, "manifest.json")))
            {
                error = LanguageHelper.Translate("The manifest file does not exist!");
                return false;
            }
            JObject json = JObject.Parse(File.ReadAllText(System.IO.Path.Combine(path, "manifest.json")));
            if (json != null)
            {
                try
                {
                    // Each field is read on its own: a missing key makes the indexer return null,
                    // ToString then throws, and the catch leaves that field as an empty string.
                    title = json["name"].ToString();
                }
                catch { }
                try
                {
                    description = json["description"].ToString();
                }
                catch { }
                // The icon sizes are tried from largest to smallest (128, 64, 48, 32) and the
                // first one present wins. Example: icons {"48": "img/i48.png"} fails at 128 and 64
                // and gives "img/i48.png".
                try
                {
                    image = json["icons"]["128"].ToString();
                }
                catch
                {
                    try
                    {
                        image = json["icons"]["64"].ToString();
                    }
                    catch
                    {
                        try
                        {
                            image = json["icons"]["48"].ToString();
                        }
                        catch
                        {
                            try
                            {
                                image = json["icons"]["32"].ToString();
                            }
                            catch
                            {

                            }
                        }
                    }
                }
                if (!string.IsNullOrEmpty(image))
                {
                    // The manifest's relative path uses forward slashes and becomes a Windows path
                    // under the extension folder: "img/i48.png" becomes <path>\img\i48.png, which
                    // GetExtensionIcon can load as a file.
                    image = System.IO.Path.Combine(path, image.Replace("/", "\\"));
                }
            }
            else
            {
                error = "The manifest file is invalid!";
                return false;
            }
            error = "";
            return true;
        }

        #region json  
        private static void SaveCenterExtensions()
        {
            SaveJson(CenterExtensions, CenterExtensionsJsonPath);
        }
        private static void SaveLocalExtensions()
        {
            SaveJson(LocalExtensions, LocalExtensionsJsonPath);
        }
        private static void SaveExtensionIcon()
        {
            SaveJson(ExtensionIcons, IconJsonPath);
        }
        private static void SaveConfigJson()
        {
            SaveJson(LocalExtensionConfigs, ConfigJsonPath);
        }
        /// <summary>
        /// One lock object serializes every write made through SaveJson, so two saves never write
        /// files at the same moment; reads take no lock.
        /// </summary>
        private static object lockObj = new object();
        private static void SaveJson(object obj, string path)
        {
            lock (lockObj)
            {
                BeldaNix.ExtensionMgr.Utils.JsonHelper.JsonSerializeToFile(obj, path, out string error);
            }
        }
        /// <summary>
        /// Returns whatever the JSON helper gives; callers treat null as "no file yet" and replace
        /// it with an empty dictionary.
        /// </summary>
        private static T ReadJson<T>(string path)
        {
            return BeldaNix.ExtensionMgr.Utils.JsonHelper.JsonDeserializeFromFile<T>(path, out string error);
        }
        #endregion 
    }
}
