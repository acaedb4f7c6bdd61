// Stands in for the host program (FTM.Data.NextDB, FTM.Data.DB): the NextDB managers over a tree (persons,
// facts, sticky notes, media files, dynamic filters) and the entities they hand out.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.DF.SQLiteImpl;
using FTM.Data.NextDB.Entity;
using FTM.Data.NextDB.Interfaces;
using FTM.Data.NextDB.Managers;
using FTM.Data.NextDB.Managers.StickyNotes;
using MyFamily.Shared.Interfaces;

namespace FTM.Data.DB
{
    public enum ProcessingStatus
    {
        Active,
        Deleted,
        Read,
        Informed,
    }

    public interface IDbStickyNote
    {
        int ID { get; }
        string NoteID { get; }
        long? PersonID { get; }
        string PersonName { get; set; }
        string Text { get; set; }
        DateTime CreateDate { get; }
        DateTime UpdateDate { get; set; }
        string CreatorEmail { get; set; }
        string CreatorAlias { get; set; }
        string AuthorID { get; set; }
        long? AuthorPersonID { get; set; }
        bool IsLiked { get; set; }
        bool IsDeleted { get; set; }
        ProcessingStatus ProcessingStatus { get; set; }
        /// <summary>The user's changes not yet sent to the cloud.</summary>
        StickyNoteChangesType PendingChanges { get; set; }

        void ResetPendingChanges();
        /// <summary>Saves and sets UpdateDate to now (UTC).</summary>
        void Save();
        void SaveWithoutTimeStamp();
    }
}

namespace FTM.Data.NextDB.Managers.StickyNotes
{
    [Flags]
    public enum StickyNoteChangesType
    {
        None = 0,
        Deleted = 1,
        IsLiked = 2,
        Read = 4,
    }

    public class StickyNotesChagedArgs : EventArgs
    {
        public StickyNotesChagedArgs(long personId, IList<IDbStickyNote> added, IList<IDbStickyNote> changed, IList<int> deleted)
        {
            PersonId = personId;
            Added = added;
            Changed = changed;
            Deleted = deleted;
        }

        public long PersonId { get; }
        public IList<IDbStickyNote> Added { get; }
        public IList<IDbStickyNote> Changed { get; }
        public IList<int> Deleted { get; }
    }

    public class StickyNotesCountChagedArgs : EventArgs
    {
        public StickyNotesCountChagedArgs(long personId, int count)
        {
            PersonId = personId;
            Count = count;
        }

        public long PersonId { get; }
        public int Count { get; }
    }
}

namespace FTM.Data.NextDB.Interfaces
{
    /// <summary>The NextDB managers of one tree.</summary>
    public interface INextDB
    {
        IDbPersonManager DbPersonManager { get; }
        IDbStickyNoteManager DbStickyNoteManager { get; }
        IDbMediaFileManager DbMediaFileManager { get; }
        IDbDynamicFilterManager DbDynamicFilterManager { get; }
        DbFactManager DbFactManager { get; }
    }
}

namespace FTM.Data.NextDB.Core
{
    public class NextDbContext : INextDB
    {
        public NextDbContext(SQLiteDatabaseManager db)
        {
            DbPersonManager = new DbPersonManager(db);
            DbStickyNoteManager = new DbStickyNoteManager(db, this);
            DbMediaFileManager = new DbMediaFileManager();
            DbDynamicFilterManager = new DbDynamicFilterManager();
            DbFactManager = new DbFactManager(db);
        }

        public IDbPersonManager DbPersonManager { get; }
        public IDbStickyNoteManager DbStickyNoteManager { get; }
        public IDbMediaFileManager DbMediaFileManager { get; }
        public IDbDynamicFilterManager DbDynamicFilterManager { get; }
        public DbFactManager DbFactManager { get; }
    }
}

namespace FTM.Data.NextDB.Managers
{
    public interface IDbPersonManager
    {
        DbPerson Get(int id);
    }

    public interface IDbStickyNoteManager
    {
        INextDB NextDB { get; }
        /// <summary>Notes not deleted by the user.</summary>
        IEnumerable<IDbStickyNote> GetNotes();
        IEnumerable<IDbStickyNote> EnumerateAllObjects();
        IEnumerable<IDbStickyNote> GetPendingChangesItems();
        IDbStickyNote CreateStickyNote(long? personId, string personName, string noteId, string text, string email, string alias,
            string authorId, long? authorPersonId, bool isDeleted, DateTime created, DateTime modified);
    }

    /// <summary>The tree's media-file manager, handed to the sync services with the tree.</summary>
    public interface IDbMediaFileManager
    {
    }

    /// <summary>Pausing holds the filters' updates while the tree is copied.</summary>
    public interface IDbDynamicFilterManager
    {
        void PauseFiltersUpdate();
        void ResumeFiltersUpdate();
    }

    public class DbPersonManager : IDbPersonManager
    {
        private readonly SQLiteDatabaseManager _db;

        internal DbPersonManager(SQLiteDatabaseManager db)
        {
            _db = db;
        }

        public DbPerson Get(int id)
        {
            var row = _db.Read(conn => Db.Rows(conn, "SELECT ID, FullName, Sex FROM Person WHERE ID = ?", id)).FirstOrDefault();
            return row == null ? null : new DbPerson((long)row[0], row[1] as string, row[2] as string);
        }
    }

    public class DbFactManager
    {
        private readonly SQLiteDatabaseManager _db;

        internal DbFactManager(SQLiteDatabaseManager db)
        {
            _db = db;
        }

        /// <summary>Every fact of the tree with its type, date and place.</summary>
        public IList<DbFact> GetFacts()
        {
            return _db.Read(conn => Db.Rows(conn, "SELECT f.ID, f.PersonID, f.FactTypeID, t.Name, f.Date, p.Name, p.Latitude, p.Longitude, f.PlaceID " +
                "FROM Fact f LEFT JOIN FactType t ON t.ID = f.FactTypeID LEFT JOIN Place p ON p.ID = f.PlaceID ORDER BY f.ID"))
                .Select(r => new DbFact((int)(long)r[0], (long?)r[1], new DbFactType((int)(long)(r[2] ?? 0L), r[3] as string), DbDate.Parse(r[4] as string),
                    r[8] == null ? null : new DbPlace(r[5] as string, (float?)(double?)r[6], (float?)(double?)r[7])))
                .ToList();
        }
    }

    public class DbMediaFileManager : IDbMediaFileManager
    {
    }

    public class DbDynamicFilterManager : IDbDynamicFilterManager
    {
        private int _pauseCount;

        public bool IsFiltersUpdatePaused => _pauseCount > 0;
        public void PauseFiltersUpdate() => _pauseCount++;
        public void ResumeFiltersUpdate() => _pauseCount--;
    }

    public class DbStickyNoteManager : IDbStickyNoteManager
    {
        private const string Columns = "ID, NoteID, PersonID, PersonName, Text, CreateDate, UpdateDate, CreatorEmail, CreatorAlias, AuthorID, AuthorPersonID, IsLiked, IsDeleted, ProcessingStatus, PendingChanges";
        private readonly SQLiteDatabaseManager _db;

        internal DbStickyNoteManager(SQLiteDatabaseManager db, INextDB nextDB)
        {
            _db = db;
            NextDB = nextDB;
        }

        public INextDB NextDB { get; }

        public IEnumerable<IDbStickyNote> GetNotes() => Read("ProcessingStatus <> ?", (int)ProcessingStatus.Deleted);
        public IEnumerable<IDbStickyNote> EnumerateAllObjects() => Read("1 = 1");
        public IEnumerable<IDbStickyNote> GetPendingChangesItems() => Read("PendingChanges <> 0");

        public IDbStickyNote CreateStickyNote(long? personId, string personName, string noteId, string text, string email, string alias,
            string authorId, long? authorPersonId, bool isDeleted, DateTime created, DateTime modified)
        {
            var id = _db.Read(conn =>
            {
                Db.Exec(conn, "INSERT INTO StickyNote (NoteID, PersonID, PersonName, Text, CreateDate, UpdateDate, CreatorEmail, CreatorAlias, AuthorID, AuthorPersonID, " +
                    "IsLiked, IsDeleted, ProcessingStatus, PendingChanges) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, 0, ?, ?, 0)",
                    noteId, personId, personName, text, created, modified, email, alias, authorId, authorPersonId, isDeleted ? 1 : 0, (int)ProcessingStatus.Active);
                return conn.LastInsertRowId;
            });
            return Read("ID = ?", id).Single();
        }

        private List<IDbStickyNote> Read(string filter, params object[] args) =>
            _db.Read(conn => Db.Rows(conn, $"SELECT {Columns} FROM StickyNote WHERE {filter} ORDER BY ID", args)).Select(r => (IDbStickyNote)new DbStickyNote(_db, r)).ToList();
    }
}

namespace FTM.Data.NextDB.Entity
{
    public class DbPerson
    {
        public DbPerson(long id, string fullName, string sex)
        {
            ID = id;
            FullName = fullName;
            Sex = sex;
        }

        public long ID { get; }
        public string FullName { get; }
        public string Sex { get; }
    }

    public class DbFactType : IFactType
    {
        public DbFactType(int id, string name)
        {
            ID = (FactTypeID)id;
            Name = name;
        }

        public FactTypeID ID { get; }
        public string Name { get; }
    }

    public class DbPlace : IPlace
    {
        public DbPlace(string name, float? latitude, float? longitude)
        {
            Name = name;
            Latitude = latitude;
            Longitude = longitude;
        }

        public string Name { get; }
        public float? Latitude { get; }
        public float? Longitude { get; }
    }

    /// <summary>A fact's date as the Fact table keeps it: "[about |before |after ]yyyy[-MM[-dd]]".</summary>
    public class DbDate : IDate
    {
        public int? Year { get; private set; }
        public int? Month { get; private set; }
        public int? Day { get; private set; }
        public DateModifier Modifier { get; private set; }

        public static DbDate Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;
            var date = new DbDate();
            var parts = text.Trim().Split(' ');
            if (parts.Length > 1)
                date.Modifier = (DateModifier)Enum.Parse(typeof(DateModifier), parts[0], true);
            var numbers = parts[parts.Length - 1].Split('-').Select(n => int.Parse(n, CultureInfo.InvariantCulture)).ToArray();
            date.Year = numbers[0];
            date.Month = numbers.Length > 1 ? numbers[1] : (int?)null;
            date.Day = numbers.Length > 2 ? numbers[2] : (int?)null;
            return date;
        }
    }

    public class DbFact : IFact
    {
        public DbFact(int id, long? personId, IFactType type, IDate date, IPlace place)
        {
            ID = (FactID)id;
            PersonID = personId;
            Type = type;
            Date = date;
            Place = place;
        }

        public FactID ID { get; }
        public long? PersonID { get; }
        public IFactType Type { get; }
        public IDate Date { get; }
        public IPlace Place { get; }
    }

    public class DbStickyNote : IDbStickyNote
    {
        private readonly SQLiteDatabaseManager _db;

        internal DbStickyNote(SQLiteDatabaseManager db, object[] row)
        {
            _db = db;
            ID = (int)(long)row[0];
            NoteID = row[1] as string;
            PersonID = (long?)row[2];
            PersonName = row[3] as string;
            Text = row[4] as string;
            CreateDate = (DateTime)row[5];
            UpdateDate = (DateTime)row[6];
            CreatorEmail = row[7] as string;
            CreatorAlias = row[8] as string;
            AuthorID = row[9] as string;
            AuthorPersonID = (long?)row[10];
            IsLiked = (long)row[11] != 0;
            IsDeleted = (long)row[12] != 0;
            ProcessingStatus = (ProcessingStatus)(long)row[13];
            PendingChanges = (StickyNoteChangesType)(long)row[14];
        }

        public int ID { get; }
        public string NoteID { get; }
        public long? PersonID { get; }
        public string PersonName { get; set; }
        public string Text { get; set; }
        public DateTime CreateDate { get; }
        public DateTime UpdateDate { get; set; }
        public string CreatorEmail { get; set; }
        public string CreatorAlias { get; set; }
        public string AuthorID { get; set; }
        public long? AuthorPersonID { get; set; }
        public bool IsLiked { get; set; }
        public bool IsDeleted { get; set; }
        public ProcessingStatus ProcessingStatus { get; set; }
        public StickyNoteChangesType PendingChanges { get; set; }

        public void ResetPendingChanges() => PendingChanges = StickyNoteChangesType.None;

        public void Save()
        {
            UpdateDate = DateTime.UtcNow;
            SaveWithoutTimeStamp();
        }

        public void SaveWithoutTimeStamp()
        {
            _db.Write(conn => Db.Exec(conn, "UPDATE StickyNote SET PersonName = ?, Text = ?, UpdateDate = ?, CreatorEmail = ?, CreatorAlias = ?, AuthorID = ?, " +
                "AuthorPersonID = ?, IsLiked = ?, IsDeleted = ?, ProcessingStatus = ?, PendingChanges = ? WHERE ID = ?",
                PersonName, Text, UpdateDate, CreatorEmail, CreatorAlias, AuthorID, AuthorPersonID, IsLiked ? 1 : 0, IsDeleted ? 1 : 0,
                (int)ProcessingStatus, (int)PendingChanges, ID));
        }
    }
}
