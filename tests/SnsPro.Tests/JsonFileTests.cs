/*
 * Checks that JsonController reads and writes its JSON files in the current folder, and that the
 * editor and posting-tab view models share those files. Each test runs in its own temporary
 * folder, set as the current directory, so relative file names such as BANDWORK.json land there
 * and are removed afterwards. The current directory and JsonController's static objects belong to
 * the whole process. These tests therefore depend on the assembly-wide switch in
 * WebControllerTests.cs that turns off parallel runs.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using SnsPro.Helper;
using SnsPro.Models;
using SnsPro.ViewModels;
using Xunit;

namespace SnsPro.Tests
{
    /// <summary>
    /// The JSON files kept beside the program, each test in a fresh working folder.
    /// </summary>
    public class JsonFileTests : IDisposable
    {
        /// <summary>
        /// Captured when the instance is built, before the constructor moves into the temporary
        /// folder, so Dispose can go back to it.
        /// </summary>
        readonly string previousFolder = Directory.GetCurrentDirectory();
        /// <summary>
        /// A new GUID is made for each instance, and xUnit builds one instance per test, so no two
        /// tests share a folder.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "snspro-" + Guid.NewGuid().ToString("N"));

        public JsonFileTests()
        {
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
        }

        public void Dispose()
        {
            // The process leaves the folder before the recursive delete, so the delete does not
            // remove the directory the process is standing in.
            Directory.SetCurrentDirectory(previousFolder);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void First_run_creates_an_empty_file_and_a_save_loads_back()
        {
            JsonController.LoadBandBackWorkJson();

            Assert.True(File.Exists("BANDBACKWORK.json"));
            Assert.Empty(JsonController.bandBackWorkJObject);

            JsonController.bandBackWorkJObject.Add("123", new JObject { { "workAccountId", "id1" } });
            JsonController.SaveBandBackWorkJson();
            // Clearing the static object makes the next assert prove that the value came back from
            // disk, not from memory.
            JsonController.bandBackWorkJObject = null;
            JsonController.LoadBandBackWorkJson();

            Assert.Equal("id1", JsonController.bandBackWorkJObject["123"]["workAccountId"].ToString());

            // A null object is expected to be saved as an empty JSON object.
            JsonController.kakaoWorkJObject = null;
            JsonController.SaveKakaoWorkJson();
            Assert.Equal("{}", File.ReadAllText("KAKAOWORK.json"));
        }

        [Fact]
        public void Posts_written_by_the_editor_load_into_the_posting_tab_with_their_labels()
        {
            File.WriteAllText("BANDWORK.json", "{\"7\":{\"workAccountLoginType\":\"이메일\",\"workAccountId\":\"a@b.c\",\"workAccountPwd\":\"pw\",\"workDelay\":\"20\"}}");
            JsonController.LoadBandPostJson();
            var editor = new WriteSettingViewModel(null);
            var first = new Post { tick = "100", postTitle = "첫 글", postContent = "내용", postImageFolderPath = "C:\\img", postImageCnt = "1" };
            first.postImageList.Add(new PostImage { fileFullPath = "C:\\img\\a.jpg", fileName = "a.jpg" });
            editor.PostJsonSave(first);
            editor.PostJsonSave(new Post { tick = "200", postTitle = "둘째", postContent = "본문" });

            first.postTitle = "고친 글";
            first.postImageList.Clear();
            first.postImageCnt = "0";
            editor.PostJsonEdit(first);

            var tab = new BandPostWorkViewModel(null);

            Assert.Equal(2, tab.postList.Count);
            // Posts are expected to be numbered from 1 in the order they were saved, whatever
            // their tick values.
            Assert.Equal("1", tab.postList[0].idx);
            Assert.Equal("고친 글", tab.postList[0].postTitle);
            Assert.Empty(tab.postList[0].postImageList);
            Assert.Equal("둘째", tab.postList[1].postTitle);

            var account = Assert.Single(tab.workList);
            Assert.Equal("a@b.c", account.workAccountId);
            Assert.Equal("이메일", account.workAccountLoginType);
            Assert.Equal("20", account.workDelay);
            Assert.Equal(new[] { "1 : 고친 글", "2 : 둘째" }, account.displayContentList);

            account.displayContent = "2 : 둘째";
            Assert.Same(tab.postList[1], tab.GetDisplayContentPost(account));
        }
    }
}
