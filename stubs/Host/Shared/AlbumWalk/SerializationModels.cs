// Stand-in for the host program (FTM.Shared.AlbumWalk.SerializationModels): the album walk ("tap")
// data the program shows and exports; written into a tap file's Data.json.
using System;
using System.Collections.Generic;
using FTM.Shared.AlbumWalk.Interfaces;

namespace FTM.Shared.AlbumWalk.SerializationModels
{
    public class AWTapAlbum : IAWTapAlbum
    {
        public string Id { get; set; }
        public string ServerId { get; set; }
        public string Name { get; set; }
        public List<string> MediaIdList { get; set; }
        public DateTime? DateToDelete { get; set; }
        public bool Removed { get; set; }
        public string SyncableMediaPrefixExternalCover { get; set; }
        public string ThumbnailServerMediaId { get; set; }
        public List<IAWTapDataJSON> Taps { get; set; }
    }

    public class AWTapDataJSON : IAWTapDataJSON
    {
        public string Version { get; set; }
        public AWTap TapFile { get; set; }
        public List<IAWTapPerson> Persons { get; set; } = new List<IAWTapPerson>();
        public IEnumerable<IAWTapObject> Objects { get; set; } = new List<IAWTapObject>();
    }

    /// <summary>A tap (story): its picture, sound and spots.</summary>
    public class AWTap
    {
        public string ClientId { get; set; }
        public string ServerId { get; set; }
        public string Name { get; set; }
        public List<string> MediaIdList { get; set; }
        public DateTime? DateToDelete { get; set; }
        public bool Removed { get; set; }
        public AWTapMetadata Metadata { get; set; }
        public string SyncableMediaPrefixPrimaryMedia { get; set; }
        public string ImageServerMediaId { get; set; }
        public string ThumbnailServerMediaId { get; set; }
        public string BackGroundSoundServerMediaId { get; set; }
        public AWTapBackgroundMusic BackgroundMusic { get; set; }
        /// <summary>A thumbnail the program keeps in its cache, if any.</summary>
        public string CachedThumbnailFilePath { get; set; }
        public IEnumerable<IAWTapSpot> Spots { get; set; }
    }

    public class AWTapMetadata
    {
        public int OriginalIndex { get; set; }
        public string EventName { get; set; }
        public string EventDate { get; set; }
        public string EventLocation { get; set; }
        public string EventDescription { get; set; }
        public string RecordingDate { get; set; }
        public string RecordingLocation { get; set; }
        public IEnumerable<IAWTapMetaPerson> Narrators { get; set; }
        public IEnumerable<IAWTapMetaPerson> Interviewers { get; set; }
        public ISet<string> LinkedPersons { get; set; }
    }

    public class AWTapBackgroundMusic
    {
        public string Name { get; set; }
        public string Filename { get; set; }
        public string SyncableMediaPrefixBackgroundSound { get; set; }
    }

    public class AWTapSpot : IAWTapSpot
    {
        public string Id { get; set; }
        public string ServerId { get; set; }
        public List<string> MediaIdList { get; set; }
        public string Type { get; set; }
        public int PlayIndex { get; set; }
        public bool Skipped { get; set; }
        public string ReferencedID { get; set; }
        public double? Radius { get; set; }
        public double[] Center { get; set; }
        public string CitationText { get; set; }
        public string TranscriptionFilename { get; set; }
        public List<IAWTapAudioFragment> MediaFragments { get; set; }
        public AWTapSpotMetadata Metadata { get; set; }
        public AWTapLocalSpotName LocalName { get; set; }
    }

    public class AWTapSpotMetadata
    {
        public IEnumerable<IAWTapRelatedMetaPerson> Narrators { get; set; }
        public IEnumerable<IAWTapRelatedMetaPerson> RelationToNarrators { get; set; }
        public IEnumerable<IAWTapMetaPerson> Interviewers { get; set; }
        public string RecordingLocation { get; set; }
    }

    public class AWTapLocalSpotName
    {
        public string First { get; set; }
        public string Last { get; set; }
        public string Nick { get; set; }
        public string AdditionalDescription { get; set; }
        public string ShortName { get; set; }
    }

    public class AWTapAudioFragment : IAWTapAudioFragment
    {
        public string Id { get; set; }
        public string ServerId { get; set; }
        public string MediaId { get; set; }
        /// <summary>The audio track the fragment is cut from.</summary>
        public string FileName { get; set; }
        public double Offset { get; set; }
        public double Duration { get; set; }
    }

    public class AWTapPerson : IAWTapPerson
    {
        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string SyncableMediaPrefixPrimaryMedia { get; set; }
        /// <summary>The person's picture.</summary>
        public string MediaID => SyncableMediaPrefixPrimaryMedia;
        public DateTime? CreationDate { get; set; }
        public DateTime? ModificationDate { get; set; }
        public AWTapExternalLinkage ExternalLinkage { get; set; }
    }

    /// <summary>The other persons a person stands for.</summary>
    public class AWTapExternalLinkage
    {
        public IList<string> References { get; set; }
        public bool ManuallyModified { get; set; }
    }

    public class AWTapObject : IAWTapObject
    {
        public string Id { get; set; }
        public string ShortName { get; set; }
        public string ObjectDescription { get; set; }
    }

    public class AWTapMetaPerson : IAWTapMetaPerson
    {
        public string PersonID { get; set; }
        /// <summary>A name typed in for someone not in the album.</summary>
        public string ManuallyEnteredNameInternal { get; set; }
        public string ManuallyEnteredName => ManuallyEnteredNameInternal;
    }

    public class AWTapRelatedMetaPerson : AWTapMetaPerson, IAWTapRelatedMetaPerson
    {
        public AWTapRelatedMetaPerson()
        {
        }

        public AWTapRelatedMetaPerson(IAWTapMetaPerson person)
        {
            PersonID = person.PersonID;
            ManuallyEnteredNameInternal = person.ManuallyEnteredName;
        }

        public string Relation { get; set; }
    }
}
