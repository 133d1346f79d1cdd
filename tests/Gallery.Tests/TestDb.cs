using System;
using System.IO;
using CALVOVIA.DataAccess;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Gallery.Tests
{
    /// <summary>
    /// One scratch SQLite database made from the shipped schema, shared by the tests that call the
    /// DAOs and business objects directly.
    /// </summary>
    public static class TestDb
    {
        static TestDb()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gallery-tests-" + Guid.NewGuid().ToString("N") + ".db");
            SQLiteSession.GlobalConnectionString = "Data Source=" + Path + ";";
            using (var query = new SQLiteQuery())
            {
                query.ExecuteNonQuery(File.ReadAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
            }

            // Configuration is read (and the caches loaded) before any test sets HttpContext.Current:
            // with a context set, Mono's configuration system expects a hosted application.
            Gallery.CL.SettingCM.ReloadManager();
            CALVOVIA.Utilities.XmlHelper.SerializeClass(new Gallery.Entity.PluginSetting());
            Assert.NotNull(Gallery.Common.Vars.AUTH_ADMIN_COOKIE_KEY);
        }

        public static string Path { get; private set; }

        public static void Use()
        {
        }
    }
}
