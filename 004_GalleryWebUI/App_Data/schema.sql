-- SQLite schema of the site. Dates are stored as text "yyyy-MM-dd HH:mm:ss", which DATE() and the provider both read.
CREATE TABLE [Post] (
    [PostId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Type] INTEGER NOT NULL DEFAULT 0,
    [Tags] TEXT,
    [Title] TEXT,
    [Content] TEXT,
    [MorePosition] INTEGER NOT NULL DEFAULT -1,
    [PageBreaks] TEXT,
    [Status] INTEGER NOT NULL DEFAULT 0,
    [CreateTime] DATETIME NOT NULL DEFAULT (DATETIME('now', 'localtime')),
    [PublicTime] DATETIME NOT NULL DEFAULT (DATETIME('now', 'localtime')),
    [UpdateTime] DATETIME NOT NULL DEFAULT (DATETIME('now', 'localtime')),
    [Recommend] BOOLEAN NOT NULL DEFAULT 0,
    [EnableComment] BOOLEAN NOT NULL DEFAULT 1
);

CREATE TABLE [Photo] (
    [PhotoId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Type] INTEGER NOT NULL DEFAULT 0,
    [PostId] INTEGER NOT NULL DEFAULT 0,
    [FileName] TEXT,
    [SavePath] TEXT,
    [ThumbPath] TEXT,
    [Exif] TEXT,
    [CreateTime] DATETIME NOT NULL DEFAULT (DATETIME('now', 'localtime')),
    [UpdateTime] DATETIME NOT NULL DEFAULT (DATETIME('now', 'localtime'))
);

CREATE TABLE [Tag] (
    [TagId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] TEXT NOT NULL UNIQUE,
    [PostCount] INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE [PostTag] (
    [TagId] INTEGER NOT NULL,
    [PostId] INTEGER NOT NULL,
    PRIMARY KEY ([TagId], [PostId])
);

CREATE TABLE [NavMenu] (
    [MenuId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] TEXT,
    [Title] TEXT,
    [Link] TEXT,
    [ParentMenuId] INTEGER NOT NULL DEFAULT 0,
    [Position] INTEGER NOT NULL DEFAULT 1,
    [SortOrder] INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE [Setting] (
    [SettingId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] TEXT,
    [Type] TEXT NOT NULL UNIQUE,
    [Data] TEXT
);

CREATE TABLE [AttachFile] (
    [AttachId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [MD5] TEXT,
    [Size] INTEGER NOT NULL DEFAULT 0,
    [FileExt] TEXT,
    [Name] TEXT,
    [Path] TEXT,
    [BelongType] INTEGER NOT NULL DEFAULT 1,
    [TargetId] INTEGER NOT NULL DEFAULT 0,
    [CreateTime] DATETIME NOT NULL DEFAULT (DATETIME('now', 'localtime'))
);

-- The first admin account: admin / admin (the password is kept as its MD5).
INSERT INTO [Setting]([Name], [Type], [Data]) VALUES('Manager', 'Gallery.Entity.Manager',
    '<Manager><Account>admin</Account><Password>21232f297a57a5a743894a0e4a801fc3</Password><ShowName>admin</ShowName></Manager>');
INSERT INTO [Setting]([Name], [Type], [Data]) VALUES('SpaceSetting', 'Gallery.Entity.SpaceSetting',
    '<SpaceSetting><SpaceName>Gallery</SpaceName><MetaTitle>Gallery</MetaTitle></SpaceSetting>');
