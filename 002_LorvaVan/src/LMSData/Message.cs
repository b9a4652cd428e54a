/*
 * Stores forum messages as rows of a SQLite Message table, reached through the LMSData connection
 * string. The loading constructor, LoadThread, CountByUser and Save each open their own connection
 * with Open and dispose of it when done; before returning the first connection of the process,
 * Open runs the schema script. Command builds parameterised statements from name/value pairs, Read
 * copies a row's columns into the fields, and Save inserts or updates depending on MessageID.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace LMSData
{
    /// <summary>
    /// A forum message, kept in the LMSData SQLite database. The schema, App_Data/LMSData.sql, is run
    /// on first use.
    /// </summary>
    public class Message
    {
        /// <summary>
        /// -1 means the message is not yet saved: Save inserts while the value is -1 and then
        /// replaces it with the new row's id.
        /// </summary>
        public int MessageID = -1;
        public string MessageTitle = "";
        public string MessageX = "";
        public int UserID;
        public int ThreadID;
        public int ParentID;
        public int Sequence;
        public bool IsDeleted;
        public DateTime DatePosted = DateTime.Now;

        /// <summary>
        /// This flag is per process and is set only after the script ran without throwing, so the
        /// next Open tries a failed script again.
        /// </summary>
        private static bool SchemaRun = false;

        public Message()
        {
        }

        /// <summary>Loads the message with this id.</summary>
        public Message(int id)
        {
            // When no row matches, the fields keep their defaults and MessageID stays -1, so a
            // later Save inserts a new message.
            using (SqliteConnection con = Open())
            using (IDataReader r = Command(con, "SELECT * FROM Message WHERE MessageID = @id", "@id", id).ExecuteReader())
                if (r.Read())
                    Read(r);
        }

        /// <summary>The thread's messages, oldest first.</summary>
        public static List<Message> LoadThread(int threadID)
        {
            List<Message> messages = new List<Message>();
            using (SqliteConnection con = Open())
            using (IDataReader r = Command(con, "SELECT * FROM Message WHERE ThreadID = @thread ORDER BY MessageID", "@thread", threadID).ExecuteReader())
                while (r.Read())
                {
                    Message m = new Message();
                    m.Read(r);
                    messages.Add(m);
                }
            return messages;
        }

        /// <summary>How many messages the member has posted.</summary>
        public static int CountByUser(int userID)
        {
            using (SqliteConnection con = Open())
                return Convert.ToInt32(Command(con, "SELECT COUNT(*) FROM Message WHERE UserID = @user", "@user", userID).ExecuteScalar());
        }

        /// <summary>Inserts a new message, or updates a loaded one.</summary>
        public void Save()
        {
            using (SqliteConnection con = Open())
            {
                // These are name/value pairs read by Command; the UPDATE finds its row by @id.
                object[] values = { "@title", MessageTitle, "@text", MessageX, "@user", UserID, "@thread", ThreadID,
                    "@parent", ParentID, "@sequence", Sequence, "@deleted", IsDeleted, "@posted", DatePosted, "@id", MessageID };
                if (MessageID == -1)
                {
                    Command(con, "INSERT INTO Message (MessageTitle, MessageX, UserID, ThreadID, ParentID, Sequence, IsDeleted, DatePosted) " +
                        "VALUES (@title, @text, @user, @thread, @parent, @sequence, @deleted, @posted)", values).ExecuteNonQuery();
                    // last_insert_rowid() is per connection, so it must run on con right after the
                    // INSERT to return this row's id.
                    MessageID = Convert.ToInt32(Command(con, "SELECT last_insert_rowid()").ExecuteScalar());
                }
                else
                    Command(con, "UPDATE Message SET MessageTitle = @title, MessageX = @text, UserID = @user, ThreadID = @thread, ParentID = @parent, " +
                        "Sequence = @sequence, IsDeleted = @deleted, DatePosted = @posted WHERE MessageID = @id", values).ExecuteNonQuery();
            }
        }

        private void Read(IDataReader r)
        {
            MessageID = Convert.ToInt32(r["MessageID"]);
            MessageTitle = Convert.ToString(r["MessageTitle"]);
            MessageX = Convert.ToString(r["MessageX"]);
            UserID = Convert.ToInt32(r["UserID"]);
            ThreadID = Convert.ToInt32(r["ThreadID"]);
            ParentID = Convert.ToInt32(r["ParentID"]);
            Sequence = Convert.ToInt32(r["Sequence"]);
            IsDeleted = Convert.ToBoolean(r["IsDeleted"]);
            DatePosted = Convert.ToDateTime(r["DatePosted"]);
        }

        private static SqliteConnection Open()
        {
            SqliteConnection con = new SqliteConnection(ConfigurationManager.ConnectionStrings["LMSData"].ConnectionString);
            con.Open();
            if (!SchemaRun)
            {
                // The whole script runs as one command, and it runs again in each new process
                // against the existing database, so its statements must cope with tables that
                // already exist.
                Command(con, File.ReadAllText(Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "LMSData.sql"))).ExecuteNonQuery();
                SchemaRun = true;
            }
            return con;
        }

        // nameValues: parameter name, value, name, value, ...
        private static SqliteCommand Command(SqliteConnection con, string sql, params object[] nameValues)
        {
            SqliteCommand cmd = new SqliteCommand(sql, con);
            // For example, Command(con, sql, "@id", 5) binds @id = 5; an odd count leaves the last
            // name without a value and throws.
            for (int i = 0; i < nameValues.Length; i += 2)
                cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1]);
            return cmd;
        }
    }
}
