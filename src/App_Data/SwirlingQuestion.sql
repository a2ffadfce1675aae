-- The question-and-answer feature's tables (SQLite).
CREATE TABLE IF NOT EXISTS ud_QA (
    Guid TEXT PRIMARY KEY,
    ModuleID INTEGER NOT NULL,
    Title TEXT NOT NULL,
    Question TEXT NOT NULL,
    Answer TEXT NOT NULL DEFAULT '',
    IsPublished INTEGER NOT NULL DEFAULT 0,
    IsHot INTEGER,
    CreatedByName TEXT NOT NULL DEFAULT '',
    CreatedByEmail TEXT NOT NULL DEFAULT '',
    CreatedByPhone TEXT NOT NULL DEFAULT '',
    CreatedByUserID INTEGER NOT NULL DEFAULT 0,
    ItemUrl TEXT NOT NULL DEFAULT '',
    LastModified TEXT NOT NULL
);
CREATE INDEX IF NOT EXISTS IX_ud_QA_Module ON ud_QA (ModuleID, IsPublished, LastModified);

CREATE TABLE IF NOT EXISTS ud_QAComment (
    Guid TEXT PRIMARY KEY,
    QAGuid TEXT NOT NULL,
    ModuleID INTEGER NOT NULL,
    Comment TEXT NOT NULL DEFAULT '',
    CreatedUtc TEXT NOT NULL
);
