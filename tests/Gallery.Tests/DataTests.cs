/*
 * Tests the SQLite query wrapper and the data access objects directly, on a scratch database built
 * from the shipped schema, without the business objects or caches. List assertions filter by
 * distinctive titles, tags or dates, or use only bounds, so rows written by other tests do not
 * change their outcome. Helpers insert posts through PostDao and link tags through TagDao, so each
 * test sets up its own rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CALVOVIA.DataAccess;
using CALVOVIA.Model;
using Gallery.Entity;
using Gallery.SQLiteDataProvider;
using Xunit;

namespace Gallery.Tests
{
    /// <summary>
    /// SQLiteQuery and the DAOs on a scratch database made from the shipped schema.
    /// </summary>
    public class DataTests
    {
        public DataTests()
        {
            TestDb.Use();
        }

        /// <summary>
        /// Callers read PostId from the returned object after AddPost.
        /// </summary>
        internal static Post NewPost(string title, PostType type, PostStatus status, DateTime publicTime, string tags = null, string content = "content")
        {
            var post = new Post { Title = title, Type = type, Status = status, PublicTime = publicTime, Tags = tags, Content = content };
            new PostDao().AddPost(post);
            return post;
        }

        private static int TagCount(string name)
        {
            var tag = new TagDao().GetTagList(new[] { name }).SingleOrDefault();
            // -1 marks a tag that does not exist at all, which is distinct from an existing tag
            // with zero posts.
            return tag == null ? -1 : tag.PostCount;
        }

        private static void SaveTags(Post post, string[] names, string[] removed)
        {
            var tagDao = new TagDao();
            // Names are saved first so that GetTagList can resolve them to ids; the removed names
            // are resolved too and unlinked from the post.
            tagDao.SaveTagNames(names);
            tagDao.SavePostTags(post.PostId, tagDao.GetTagList(names).Select(t => t.TagId), tagDao.GetTagList(removed).Select(t => t.TagId));
        }

        [Fact]
        public void QueryBindsParametersAndMapsNullsAndDateBounds()
        {
            using (var query = new SQLiteQuery())
            {
                // The value contains a quote and is bound as a parameter, so it reaches SQL
                // intact.
                query.CreateParameter("@Name", "it's", DbType.String);
                Assert.Equal("it's!", query.ExecuteScalar<string>("SELECT @Name || '!'"));
                // A NULL scalar returns the supplied default; a query with no row and no default
                // gives default(int), which is 0.
                Assert.Equal(-5, query.ExecuteScalar<int>("SELECT NULL", -5));
                Assert.Equal(0, query.ExecuteScalar<int>("SELECT 1 WHERE 0"));

                query.CreateParameter("@Early", DateTime.MinValue, DbType.DateTime);
                // The SQL date arithmetic shows DateTime.MinValue bound as a date in 1753, yet
                // reading it back straight gives DateTime.MinValue again.
                Assert.Equal(1753, query.ExecuteScalar<DateTime>("SELECT DATETIME(@Early, '+1 day')").Year);
                Assert.Equal(DateTime.MinValue, query.ExecuteScalar<DateTime>("SELECT @Early"));

                // Columns map to Tag properties by alias, and @Name is still bound from the first
                // statement, so parameters persist across statements on one query object.
                var tags = query.QueryForEntityList<Tag>("SELECT 1 AS TagId, @Name AS Name, 2 AS PostCount UNION ALL SELECT 2, 'b', 0");
                Assert.Equal(new[] { "it's", "b" }, tags.Select(t => t.Name));
                Assert.Equal(2, tags[0].PostCount);
            }
        }

        [Fact]
        public void PostListsPageAndFilterByStatusAndType()
        {
            var day = new DateTime(2001, 1, 1);
            // Three public gallery posts an hour apart, plus a draft that is later still.
            for (int i = 0; i < 3; i++)
                NewPost("typed-" + i, PostType.Gallery, PostStatus.Public, day.AddHours(i));
            NewPost("typed-draft", PostType.Gallery, PostStatus.Draft, day.AddHours(5));
            var dao = new PostDao();

            var pager = new PagerInfo { PageIndex = 2, PageSize = 2 };
            var list = dao.GetPostList(PostStatus.Public, PostType.Gallery, pager);
            // Other gallery posts may exist, so only a lower bound on the total and the page size
            // as an upper bound are asserted.
            Assert.True(pager.RecordCount >= 3);
            Assert.True(list.Count <= 2);

            pager = new PagerInfo { PageIndex = 1, PageSize = 100 };
            // A null status means any status, so the draft appears; the page size of 100 is meant
            // to hold every match, which makes the count equal the total.
            var all = dao.GetPostList(null, PostType.Gallery, pager);
            Assert.Contains(all, p => p.Title == "typed-draft");
            Assert.Equal(pager.RecordCount, all.Count);
            Assert.DoesNotContain(dao.GetPostList(PostStatus.Public, PostType.Gallery, new PagerInfo { PageIndex = 1, PageSize = 100 }), p => p.Status != PostStatus.Public);

            var ordered = all.Where(p => p.Title.StartsWith("typed-")).ToList();
            // Lists come newest first by publish time: the draft at 05:00 comes ahead of the
            // public posts at 00:00 to 02:00.
            Assert.Equal("typed-draft", ordered[0].Title);
        }

        [Fact]
        public void TagLinksRecountPostCountOnSaveStatusChangeAndDelete()
        {
            var post = NewPost("tagged", PostType.Article, PostStatus.Public, DateTime.Now, "tag-a,tag-b");
            SaveTags(post, new[] { "tag-a", "tag-b" }, new string[0]);
            Assert.Equal(1, TagCount("tag-a"));

            // Unlinking "tag-b" drops its count to 0 while the tag itself remains, since TagCount
            // gives 0 and not -1.
            SaveTags(post, new[] { "tag-a" }, new[] { "tag-b" });
            Assert.Equal(0, TagCount("tag-b"));

            var byTag = new PostDao().GetPostList(PostStatus.Public, new TagDao().GetTagList(new[] { "tag-a" })[0].TagId, new PagerInfo { PageIndex = 1, PageSize = 10 });
            Assert.Equal(new[] { "tagged" }, byTag.Select(p => p.Title));

            // Counts cover only public posts: moving to draft takes the post out of "tag-a", and
            // moving back restores it.
            Assert.True(new PostDao().UpdatePostStatus(post.PostId, PostStatus.Draft));
            Assert.Equal(0, TagCount("tag-a"));
            new PostDao().UpdatePostStatus(post.PostId, PostStatus.Public);
            Assert.Equal(1, TagCount("tag-a"));

            Assert.True(new PostDao().DeletePost(post.PostId));
            Assert.Equal(0, TagCount("tag-a"));
            Assert.Null(new PostDao().GetPost(post.PostId));
            // A second delete of the same post returns false.
            Assert.False(new PostDao().DeletePost(post.PostId));
        }

        [Fact]
        public void ArchivesCountPublicPostsByDayAndMonthListsThem()
        {
            // Two public posts on 2 May 1999 at 09:00 and 23:00, a draft and a topic on the same
            // day, and one post in June.
            NewPost("archived-1", PostType.Article, PostStatus.Public, new DateTime(1999, 5, 2, 9, 0, 0));
            NewPost("archived-2", PostType.Gallery, PostStatus.Public, new DateTime(1999, 5, 2, 23, 0, 0));
            NewPost("archived-draft", PostType.Article, PostStatus.Draft, new DateTime(1999, 5, 2));
            NewPost("archived-topic", PostType.Topic, PostStatus.Public, new DateTime(1999, 5, 2));
            NewPost("archived-june", PostType.Article, PostStatus.Public, new DateTime(1999, 6, 1));

            var dao = new PostDao();
            var archive = dao.GetAllArchives().Single(a => a.Date == new DateTime(1999, 5, 2));
            // The day counts 2: both hours fall on that one day, and the draft and the topic are
            // not counted.
            Assert.Equal(2, archive.PostCount);

            var pager = new PagerInfo { PageIndex = 1, PageSize = 10 };
            var may = dao.GetArchivePostList(PostStatus.Public, 1999, 5, pager);
            // The May list is newest first, leaves out the draft, the topic and the June post, and
            // sets RecordCount to 2.
            Assert.Equal(new[] { "archived-2", "archived-1" }, may.Select(p => p.Title));
            Assert.Equal(2, pager.RecordCount);
        }

        [Fact]
        public void SearchMatchesTitleContentAndTags()
        {
            // "zebra" is in one title, in one post's content and a tag on two posts, one of which
            // is a draft.
            NewPost("zebra in title", PostType.Article, PostStatus.Public, DateTime.Now);
            NewPost("other", PostType.Gallery, PostStatus.Public, DateTime.Now, null, "a zebra inside");
            NewPost("tagged other", PostType.Article, PostStatus.Public, DateTime.Now, "zebra");
            NewPost("hidden", PostType.Article, PostStatus.Draft, DateTime.Now, "zebra");

            var pager = new PagerInfo { PageIndex = 1, PageSize = 10 };
            var found = new PostDao().SearchPostList(PostStatus.Public, "zebra", pager);
            // The three public matches are each found once, and the draft is not.
            Assert.Equal(3, found.Count);
            Assert.Equal(3, pager.RecordCount);
        }

        [Fact]
        public void SettingsRoundTripAndUpdateInPlace()
        {
            var dao = new SettingDao();
            // Settings are keyed by the settings type's full name, so the second save replaces the
            // first instead of adding a row, as the COUNT query confirms.
            Assert.True(dao.SaveSetting(new PluginSetting { CounterCode = "<b>one</b>" }));
            Assert.True(dao.SaveSetting(new PluginSetting { CounterCode = "two" }));
            Assert.Equal("two", dao.GetSetting<PluginSetting>().CounterCode);
            using (var query = new SQLiteQuery())
                Assert.Equal(1, query.ExecuteScalar<int>("SELECT COUNT(*) FROM Setting WHERE Type = 'Gallery.Entity.PluginSetting'"));
        }

        [Fact]
        public void DeletingANavMenuMovesItsChildrenToTheTop()
        {
            var dao = new NavigationDao();
            var parentId = dao.AddNavMenu(new NavMenu { Name = "parent", Link = "/", Position = NavMenuPosition.TopTool });
            var childId = dao.AddNavMenu(new NavMenu { Name = "child", Link = "/", ParentMenuId = parentId, Position = NavMenuPosition.TopTool });
            Assert.Equal(NavMenuPosition.TopTool, dao.GetNavMenu(childId).Position);

            Assert.True(dao.DeleteNavMenu(parentId));
            Assert.Null(dao.GetNavMenu(parentId));
            // Deleting the parent keeps the child and sets its ParentMenuId to 0, making it a
            // top-level menu.
            Assert.Equal(0, dao.GetNavMenu(childId).ParentMenuId);
        }

        [Fact]
        public void AttachmentsAreBoundToAPost()
        {
            var dao = new AttachFileDao();
            // Attachments start with TargetId 0 and are bound later; 4242 is only a target id, and
            // no post is created for it.
            var first = dao.AddAttachFile(new AttachFile { Name = "a", FileExt = "pdf", BelongType = AttachBelongTypes.Topic, TargetId = 0 });
            var second = dao.AddAttachFile(new AttachFile { Name = "b", BelongType = AttachBelongTypes.Topic, TargetId = 0 });

            Assert.True(dao.SaveAttachFilesToPost(new[] { first, second }, 4242));
            var bound = dao.GetAttachFileList(4242, AttachBelongTypes.Topic);
            // FullName joins name and extension with a dot, and a missing extension leaves the
            // bare name; the list follows insertion order.
            Assert.Equal(new[] { "a.pdf", "b" }, bound.Select(a => a.FullName));
            // Lists are filtered by belong type as well as by target id.
            Assert.Empty(dao.GetAttachFileList(4242, AttachBelongTypes.Article));
            // A creation time is filled in on insert.
            Assert.True(bound[0].CreateTime > DateTime.MinValue);

            Assert.True(dao.RenameAttachFile(first, "c"));
            Assert.Equal("c", dao.GetAttachFile(first).Name);
            Assert.True(dao.DeleteAttachFile(first));
            Assert.Null(dao.GetAttachFile(first));
        }
    }
}
