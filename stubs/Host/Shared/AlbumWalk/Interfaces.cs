// Stand-in for the host program (FTM.Shared.AlbumWalk.Interfaces): the album walk ("tap") data the
// program shows and exports, as interfaces.
using System;
using System.Collections.Generic;
using FTM.Shared.AlbumWalk.SerializationModels;

namespace FTM.Shared.AlbumWalk.Interfaces
{
    public interface IAWTapAlbum
    {
        string Id { get; }
        string ServerId { get; }
        string Name { get; }
        DateTime? DateToDelete { get; }
        bool Removed { get; }
        List<IAWTapDataJSON> Taps { get; }
    }

    /// <summary>One tap (story) with the persons and objects it shows.</summary>
    public interface IAWTapDataJSON
    {
        AWTap TapFile { get; }
        List<IAWTapPerson> Persons { get; }
        IEnumerable<IAWTapObject> Objects { get; }
    }

    public interface IAWTapSpot
    {
        string Id { get; }
        string TranscriptionFilename { get; }
        string CitationText { get; }
        List<IAWTapAudioFragment> MediaFragments { get; }
    }

    public interface IAWTapAudioFragment
    {
        string Id { get; }
        string MediaId { get; }
        string FileName { get; }
    }

    public interface IAWTapPerson
    {
        string Id { get; }
        string FirstName { get; }
        string LastName { get; }
        string MediaID { get; }
    }

    public interface IAWTapObject
    {
        string Id { get; }
        string ShortName { get; }
    }

    public interface IAWTapMetaPerson
    {
        string PersonID { get; }
        string ManuallyEnteredName { get; }
    }

    public interface IAWTapRelatedMetaPerson : IAWTapMetaPerson
    {
        string Relation { get; }
    }
}
