/*
 * Checks two helper classes with plain data and no servers. JsonHelper's serialize and read
 * methods report failure through a bool, or a default value plus an error text, and its getters
 * give -1, false or an empty string instead of throwing. Its cookie reader is checked against an
 * exported cookie array. NpoiExtend's GetAllPictureInfos is checked on .xls and .xlsx workbooks
 * written to memory and read back, with one shared Check testing the same two-picture layout for
 * both formats.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using CommonLibExtend;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Tests
{
    public class JsonHelperTests
    {
        public class Item { public string Name; public int Count; }

        [Fact]
        public void Serialize_to_string_and_file_and_read_back()
        {
            // The quote in Name tests escaping through both the string and the file round trips.
            var item = new Item { Name = "a\"b", Count = 3 };
            Assert.True(JsonHelper.JsonSerializeToString(item, out string json, out string err));
            // On success the error text is empty, not null.
            Assert.Equal("", err);
            Assert.Equal(3, JsonHelper.JsonDeserializeFromString<Item>(json, out _).Count);
            // The overload without out parameters gives the same JSON text.
            Assert.Equal(json, JsonHelper.JsonSerializeToString((object)item));

            var path = Path.GetTempFileName();
            Assert.True(JsonHelper.JsonSerializeToFile(item, path, out err));
            var back = JsonHelper.JsonDeserializeFromFile<Item>(path, out err);
            Assert.Equal("a\"b", back.Name);
            Assert.Equal("", err);
            File.Delete(path);

            // a null object is a success with an empty string
            Assert.True(JsonHelper.JsonSerializeToString<Item>(null, out json, out _));
            Assert.Equal("", json);
        }

        [Fact]
        public void Read_errors_give_the_text_and_default()
        {
            // A missing file gives null and a fixed message.
            Assert.Null(JsonHelper.JsonDeserializeFromFile<Item>("/no/such/file.json", out string err));
            Assert.Equal("Path is not exist!", err);
            // Bad JSON also gives null, with a non-empty error text.
            Assert.Null(JsonHelper.JsonDeserializeFromString<Item>("{bad json", out err));
            Assert.NotEqual("", err);
            // A file in a folder that does not exist can't be written, so the call returns false
            // with an error.
            Assert.False(JsonHelper.JsonSerializeToFile(new Item(), "/no/such/dir/x.json", out err));
            Assert.NotEqual("", err);
        }

        [Fact]
        public void Token_getters_and_their_fallbacks()
        {
            var o = JObject.Parse("{\"n\":5,\"b\":true,\"s\":\"x\",\"list\":[\"p\",\"q\"],\"objs\":[{\"v\":\"one\"},{\"v\":\"two\"}]}");
            JToken t = o;
            Assert.Equal(5, JsonHelper.GetIntValue(o, "n"));
            Assert.Equal(5, JsonHelper.GetIntValue(t, "n"));
            // Missing keys and non-integer values such as 'x' both give -1.
            Assert.Equal(-1, JsonHelper.GetIntValue(o, "missing"));
            Assert.Equal(-1, JsonHelper.GetIntValue(o, "s"));
            Assert.True(JsonHelper.GetBoolValue(o, "b"));
            Assert.True(JsonHelper.GetBoolValue(t, "b"));
            // For bools, missing keys and arrays give false; for strings, they give an empty
            // string.
            Assert.False(JsonHelper.GetBoolValue(o, "missing"));
            Assert.False(JsonHelper.GetBoolValue(t, "list"));
            Assert.Equal("x", JsonHelper.GetStringValue(o, "s"));
            Assert.Equal("x", JsonHelper.GetStringValue(t, "s"));
            Assert.Equal("", JsonHelper.GetStringValue(o, "missing"));
            Assert.Equal("", JsonHelper.GetStringValue(t, "list"));
            // The key is a JSONPath. Index 1 picks the second match, a negative index such as -4
            // gives the first, and index 2, past the two matches, gives an empty string.
            Assert.Equal("two", JsonHelper.GetStringValueFromList(o, "objs[*].v", 1));
            Assert.Equal("one", JsonHelper.GetStringValueFromList(o, "objs[*].v", -4));
            Assert.Equal("", JsonHelper.GetStringValueFromList(o, "objs[*].v", 2));
            // Through the JToken overload a plain key works, but the path objs[*].v with the
            // default index gives an empty string.
            Assert.Equal("q", JsonHelper.GetStringValueFromList(t, "list", 1));
            Assert.Equal("", JsonHelper.GetStringValueFromList(t, "list", 2));
            Assert.Equal("", JsonHelper.GetStringValueFromList(t, "objs[*].v"));
        }

        [Fact]
        public void GetJsonCookieValue_reads_an_EditThisCookie_array()
        {
            var cookies = "[{\"domain\":\".example.test\",\"expirationDate\":1900000000.5,\"hostOnly\":false,\"httpOnly\":true,\"name\":\"sid\",\"path\":\"/\",\"sameSite\":\"unspecified\",\"secure\":true,\"session\":false,\"storeId\":\"0\",\"value\":\"abc123\"},"
                + "{\"domain\":\".example.test\",\"name\":\"lang\",\"value\":\"en\"}]";
            // Finds the cookie whose name matches and returns its value.
            Assert.Equal("abc123", JsonHelper.GetJsonCookieValue(cookies, "sid"));
            Assert.Equal("en", JsonHelper.GetJsonCookieValue(cookies, "lang"));
            Assert.Equal("", JsonHelper.GetJsonCookieValue(cookies, "none"));
            // A name with a quote in it gives an empty string, like an unknown name. Text that is
            // not JSON gives null.
            Assert.Equal("", JsonHelper.GetJsonCookieValue(cookies, "a'b"));
            Assert.Null(JsonHelper.GetJsonCookieValue("not json", "sid"));
        }
    }

    public class NpoiExtendTests
    {
        /// <summary>
        /// Builds a solid red PNG of the given size. Check compares the stored picture sizes with
        /// this byte length.
        /// </summary>
        static byte[] Png(int w, int h)
        {
            using (var bmp = new Bitmap(w, h))
            using (var ms = new MemoryStream())
            {
                using (var g = Graphics.FromImage(bmp)) g.Clear(Color.Red);
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Both workbooks share one layout: a picture over rows 2-5 and columns 1-3, and another
        /// over rows 20-24 and columns 10-12. Each stored picture must keep all of the PNG's bytes.
        /// </summary>
        static void Check(ISheet sheet, int pictureBytes)
        {
            var all = sheet.GetAllPictureInfos();
            Assert.Equal(2, all.Count);
            Assert.All(all, p => Assert.Equal(pictureBytes, p.PictureData.Length));
            var first = all.Find(p => p.MinRow == 2);
            Assert.NotNull(first);
            Assert.Equal(1, first.MinCol);

            // a range that holds the first picture entirely
            var inside = sheet.GetAllPictureInfos(0, first.MaxRow + 1, 0, first.MaxCol + 1, true);
            Assert.Single(inside);
            Assert.Equal(2, inside[0].MinRow);
            // a range that only cuts into the first picture's bottom-right corner
            var cut = first.MaxRow;
            Assert.Empty(sheet.GetAllPictureInfos(cut, cut + 3, first.MaxCol, first.MaxCol + 3, true));
            var crossing = sheet.GetAllPictureInfos(cut, cut + 3, first.MaxCol, first.MaxCol + 3, false);
            Assert.Single(crossing);
            Assert.Equal(2, crossing[0].MinRow);
            // a range beside both pictures
            Assert.Empty(sheet.GetAllPictureInfos(0, 1, 40, 50, false));
        }

        [Fact]
        public void Pictures_of_an_xls_sheet()
        {
            var png = Png(120, 60);
            var wb = new HSSFWorkbook();
            var sheet = wb.CreateSheet("s");
            var drawing = (HSSFPatriarch)sheet.CreateDrawingPatriarch();
            int idx = wb.AddPicture(png, PictureType.PNG);
            // HSSFClientAnchor takes four offsets, then first column, first row, last column and
            // last row, so this picture spans columns 1-3 and rows 2-5.
            drawing.CreatePicture(new HSSFClientAnchor(0, 0, 0, 0, 1, 2, 3, 5), idx);
            drawing.CreatePicture(new HSSFClientAnchor(0, 0, 0, 0, 10, 20, 12, 24), idx);
            var ms = new MemoryStream();
            wb.Write(ms);
            // Reading the written bytes back means the test uses pictures parsed from a real .xls
            // file.
            var reread = new HSSFWorkbook(new MemoryStream(ms.ToArray())).GetSheetAt(0);
            Check(reread, png.Length);
            var p = reread.GetAllPictureInfos().Find(x => x.MinRow == 2);
            Assert.Equal(new[] { 2, 5, 1, 3 }, new[] { p.MinRow, p.MaxRow, p.MinCol, p.MaxCol });
        }

        [Fact]
        public void Pictures_of_an_xlsx_sheet()
        {
            var png = Png(200, 90);
            var wb = new XSSFWorkbook();
            var sheet = wb.CreateSheet("s");
            var drawing = sheet.CreateDrawingPatriarch();
            int idx = wb.AddPicture(png, PictureType.PNG);
            drawing.CreatePicture(new XSSFClientAnchor(0, 0, 0, 0, 1, 2, 3, 5), idx);
            drawing.CreatePicture(new XSSFClientAnchor(0, 0, 0, 0, 10, 20, 12, 24), idx);
            var ms = new MemoryStream();
            wb.Write(ms);
            Check(new XSSFWorkbook(new MemoryStream(ms.ToArray())).GetSheetAt(0), png.Length);
        }

        [Fact]
        public void Other_sheet_types_are_refused()
        {
            // A null sheet throws rather than returning an empty list.
            Assert.ThrowsAny<System.Exception>(() => NpoiExtend.GetAllPictureInfos((ISheet)null, 0, 1, 0, 1));
        }
    }
}
