-- LMSData: the forum's messages. Run on first use; thread 1 opens with one message.
CREATE TABLE IF NOT EXISTS Message (
    MessageID INTEGER PRIMARY KEY AUTOINCREMENT,
    MessageTitle TEXT NOT NULL,
    MessageX TEXT NOT NULL,
    UserID INTEGER NOT NULL,
    ThreadID INTEGER NOT NULL,
    ParentID INTEGER NOT NULL DEFAULT 0,
    Sequence INTEGER NOT NULL DEFAULT 0,
    IsDeleted INTEGER NOT NULL DEFAULT 0,
    DatePosted DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
INSERT OR IGNORE INTO Message (MessageID, MessageTitle, MessageX, UserID, ThreadID)
VALUES (1, 'Welcome to the course forum', 'Introduce yourself here.', 1, 1);
