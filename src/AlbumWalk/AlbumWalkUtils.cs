/*
 * Turns a tree of sync nodes into album and tap objects, then packs one tap's data into a zipped
 * .tap file. ConvertRootNodeObjectToAWTapAlbums finds the album, person, audio-track and
 * person-link containers under the root. It passes the person and link dictionaries down to
 * ConvertNodeObjectToAWTapAlbum, which calls ConvertNodeObjectToAWTapStory for each story node.
 * Those dictionaries are shared across every album and story, and the story conversion can add
 * entries to the person dictionary. Anything whose known media is not uploaded, or that is marked
 * deleted or removed, is dropped as null. CreateTapFileFromAWTapData then writes JSON, downloads
 * media through a caller-supplied delegate, renames and converts files, and zips the folder.
 */
using FTM.Shared;
using FTM.Shared.AlbumWalk;
using FTM.Shared.AlbumWalk.Interfaces;
using FTM.Shared.AlbumWalk.SerializationModels;
using FTM.Shared.AlbumWalk.Utils;
using FTM.Shared.Controls;
using Newtonsoft.Json;
using Sync.JALTALOR.AlbumWalkGallery.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;
using MyFamily.Shared;

namespace Sync.JALTALOR.AlbumWalk
{
	public class AlbumWalkUtils
	{
		/// <summary>
		/// File name of the serialized tap data written into each tap's source folder and zipped
		/// with it.
		/// </summary>
		public const string AWJsonDataFileName = "Data.json";

		/// <summary>
		/// Working root under the long-term cache. It holds one source folder per tap server id and
		/// the per-tap output folders beside them; the path is rebuilt on every read.
		/// </summary>
		public static string AWTapDownloadPath
		{
			get { return Path.Combine(FileUtils.LongTermCacheDirectory, "AWTapDownloadPath"); }
		}


		/// <summary>
		/// Returns null when the root is null, has no album container, or that container holds no
		/// album nodes. Otherwise it returns the converted albums that are not null, not deleted or
		/// removed, and have at least one tap.
		/// </summary>
		public static IList<IAWTapAlbum> ConvertRootNodeObjectToAWTapAlbums(NodeObject rootNode, IDictionary<string, MediaObject> mediaDict)
		{
			if (rootNode == null)
			{
				return null;
			}

			// Each container is the first root child whose containedType custom property names the
			// kind it holds; the person, audio-track and link containers may be absent.
			var albumList = rootNode.Children.FirstOrDefault(a => a.ObjectType == NodeObject.ObjectTypeEnum.APVContainer && a.CustomProperties["containedType"] == "APVAlbum");

			var personContainer = rootNode.Children.FirstOrDefault(a => a.ObjectType == NodeObject.ObjectTypeEnum.APVContainer && a.CustomProperties["containedType"] == "APVPerson");
			var audioTrackContainer = rootNode.Children.FirstOrDefault(a => a.ObjectType == NodeObject.ObjectTypeEnum.APVContainer && a.CustomProperties["containedType"] == "APVAudioTrack");
			var personLinkContainer = rootNode.Children.FirstOrDefault(a => a.ObjectType == NodeObject.ObjectTypeEnum.APVContainer && a.CustomProperties["containedType"] == "APVPersonLink");

			if (albumList == null)
			{
				return null;
			}

			var albums = albumList.Children.Where(a => a.ObjectType == NodeObject.ObjectTypeEnum.APVAlbum).ToList();

			if (!albums.Any())
			{
				return null;
			}

			// Person and link nodes are indexed by ClientId for lookup by every album and story. A
			// missing container or null child list gives an empty dictionary, and duplicate
			// ClientIds make ToDictionary throw.
			var personContainerDic = personContainer?.Children?.ToDictionary(a => a.ClientId, a => a) ?? new Dictionary<string, NodeObject>();
			var personLinkContainerDic = personLinkContainer?.Children?.ToDictionary(a => a.ClientId, a => a) ?? new Dictionary<string, NodeObject>();

			// Taps?.Count > 0 is false when Taps is null, so albums without a tap list are dropped
			// along with empty ones.
			var rtn = albums
				.Select(a => ConvertNodeObjectToAWTapAlbum(a, audioTrackContainer, mediaDict, personContainerDic, personLinkContainerDic))
				.Where(a => a != null)
				.Where(a => !a.DateToDelete.HasValue && !a.Removed)
				.Where(a => a.Taps?.Count > 0)
				.ToList();

			return rtn;
		}

		/// <summary>
		/// Builds one album and its taps, or returns null when the album is unusable. After the
		/// taps are built, each one gets album-level background music if it lacks its own and an
		/// OriginalIndex. It also gets persons implied by the album's interviewers and narrators,
		/// plus a set of linked person ids.
		/// </summary>
		public static IAWTapAlbum ConvertNodeObjectToAWTapAlbum(NodeObject albumNode, NodeObject audioTrackContainer, IDictionary<string, MediaObject> mediaDict, IDictionary<string, NodeObject> personContainerDic, IDictionary<string, NodeObject> personLinkContainerDic)
		{
			// Only media ids present in mediaDict can block the album. An id missing from the
			// dictionary counts as fine, while one mapped to a MediaObject with IsUploaded false
			// returns null.
			if (albumNode.MediaIds.Any(a => mediaDict.ContainsKey(a) && mediaDict[a].IsUploaded == false))
			{
				return null;
			}

			var rtn = new AWTapAlbum();

			//Init to base
			rtn.Id = albumNode.ClientId;
			rtn.ServerId = albumNode.ServerId;
			rtn.MediaIdList = albumNode.MediaIds;

			// Extra mapping entries handed to the property helper beside its default mapping; here
			// Name is read from the albumTitle key.
			var xfm = new List<(string streamName, string type, Type typeConverter)> {
			        ("Name", "albumTitle", typeof(string))
		        };
			InitializeJsPropFromNodeObject(rtn, albumNode, xfm);

			// The helper fills DateToDelete and Removed from the node, so deleted albums are only
			// detectable after initialization.
			if (rtn.DateToDelete != null || rtn.Removed)
			{
				return null;
			}

			// The album cover's media id doubles as the thumbnail id and is held to the same
			// upload check as the album's other media.
			rtn.ThumbnailServerMediaId = rtn.SyncableMediaPrefixExternalCover;

			if (rtn.ThumbnailServerMediaId != null && mediaDict.ContainsKey(rtn.ThumbnailServerMediaId) && mediaDict[rtn.ThumbnailServerMediaId].IsUploaded == false)
			{
				return null;
			}

			//Get MetaData
			var metaXfm = new List<(string streamName, string type, Type typeConverter)> {
			        ("EventName", "albumTitle", typeof(string)),
			        ("Narrators", "narratorLinks", typeof(IEnumerable<IAWTapMetaPerson>)),
			        ("Interviewers", "interviewerLinks", typeof(IEnumerable<IAWTapMetaPerson>))
		        };
			// Album-level metadata is parsed into a separate object. Only its Interviewers and
			// Narrators are used below, to find persons a tap does not list.
			var album = new AWTapMetadata();
			InitializeJsPropFromNodeObject(album, albumNode, metaXfm);

			// Only APVStory children become taps. Stories that fail conversion or are marked
			// deleted or removed are left out of Taps.
			var spotList = albumNode.Children.Where(a => a.ObjectType == NodeObject.ObjectTypeEnum.APVStory).ToList();
			rtn.Taps = spotList
				.Select(a => ConvertNodeObjectToAWTapStory(a, albumNode, audioTrackContainer, mediaDict, personContainerDic, personLinkContainerDic))
				.Where(a => a != null)
				.Where(a => !a.TapFile.DateToDelete.HasValue && !a.TapFile.Removed)
				.ToList();

			//Get background music
			var bgmXfm = new List<(string streamName, string type, Type typeConverter)> {
			        ("Filename", "backgroundMusicBundledFileName", typeof(string)),
			        ("Name", "backgroundMusicName", typeof(string))
		        };
			var bgm = new AWTapBackgroundMusic();
			InitializeJsPropFromNodeObject(bgm, albumNode, bgmXfm);

			//Put bgm in taps's bgm if not there
			if (!string.IsNullOrWhiteSpace(bgm.Filename) || !string.IsNullOrWhiteSpace(bgm.Name))
			{
				// Album music is only a fallback: taps that already carry their own
				// BackgroundMusic keep it, and the others all share this one instance.
				foreach (AWTap temp in rtn.Taps.Select(a => a.TapFile))
				{
					if (temp.BackgroundMusic == null)
					{
						temp.BackgroundMusic = bgm;
					}

				}
			}

			// Counts only taps whose file is an AWTap, so OriginalIndex follows list order among
			// them; three such taps get 0, 1 and 2.
			int iter = 0;
			foreach (var tap in rtn.Taps)
			{
				// The tap's own persons keyed by Id, so album people already present are not added
				// twice.
				var currentTapPersonDict = tap.Persons.ToDictionary(x => x.Id);
				// Persons named in album metadata but missing from this tap, keyed by person id.
				var implicitPersons = new Dictionary<string, IAWTapPerson>();

				var tempTap = tap.TapFile as AWTap;
				if (tempTap != null)
				{
					if (tempTap.Metadata == null)
						tempTap.Metadata = new AWTapMetadata();
					var thisAWTapMetadataSpecific = tempTap.Metadata as AWTapMetadata;
					if (thisAWTapMetadataSpecific != null)
						thisAWTapMetadataSpecific.OriginalIndex = iter++;

					// Interviewers are handled before narrators, and both check this tap's
					// dictionary and implicitPersons. An id that is both interviewer and narrator
					// is therefore added once, from the interviewer entry.
					if (album.Interviewers?.Any() == true)
					{
						foreach (var interviewer in album.Interviewers)
						{
							if (string.IsNullOrEmpty(interviewer.PersonID))
								continue;

							if (!currentTapPersonDict.TryGetValue(interviewer.PersonID, out var _) &&
								!implicitPersons.TryGetValue(interviewer.PersonID, out var _))
							{
								// A person node supplies the full record. Without one, a manually
								// entered name becomes FirstName, and an entry with neither is
								// skipped.
								if (personContainerDic.TryGetValue(interviewer.PersonID, out var personNode))
								{
									implicitPersons[interviewer.PersonID] = InitializeJsPropFromNodeObject(new AWTapPerson { Id = interviewer.PersonID }, personNode);
								}
								else
								{
									if (interviewer is AWTapMetaPerson metaPerson && !string.IsNullOrWhiteSpace(metaPerson.ManuallyEnteredNameInternal))
									{
										implicitPersons[interviewer.PersonID] = new AWTapPerson()
										{
											Id = interviewer.PersonID,
											FirstName = metaPerson.ManuallyEnteredNameInternal
										};
									}
								}
							}
						}
					}

					if (album.Narrators?.Any() == true)
					{
						foreach (var narrator in album.Narrators)
						{
							if (string.IsNullOrEmpty(narrator.PersonID))
								continue;

							if (!currentTapPersonDict.TryGetValue(narrator.PersonID, out var _) &&
								!implicitPersons.TryGetValue(narrator.PersonID, out var _))
							{
								if (personContainerDic.TryGetValue(narrator.PersonID, out var personNode))
								{
									implicitPersons[narrator.PersonID] = InitializeJsPropFromNodeObject(new AWTapPerson { Id = narrator.PersonID }, personNode);
								}
								else
								{
									if (narrator is AWTapMetaPerson metaPerson && !string.IsNullOrWhiteSpace(metaPerson.ManuallyEnteredNameInternal))
									{
										implicitPersons[narrator.PersonID] = new AWTapPerson()
										{
											Id = narrator.PersonID,
											FirstName = metaPerson.ManuallyEnteredNameInternal
										};
									}
								}
							}
						}
					}
				}

				// Mapping that reads a link node's personIdentifiers key into the References list.
				var personLinkagesXfm = new List<(string streamName, string type, Type typeConverter)>
				{
					("References", "personIdentifiers", typeof(IList<string>))
				};

				// For each implicit person with a link node, every referenced person found in the
				// person dictionary overwrites both name parts when it has any name. That marks
				// the linkage ManuallyModified and fills the media id only if the person has none,
				// so the last matching reference wins the names. Without a link node, the linkage
				// refers to the person alone and counts as modified when creation and modification
				// dates differ.
				if (implicitPersons.Any())
				{
					foreach (var implicitPerson in implicitPersons)
					{
						if (implicitPerson.Value is AWTapPerson tempAWTapPerson)
						{
							if (personLinkContainerDic.TryGetValue(implicitPerson.Key, out var linkNode))
							{
								tempAWTapPerson.ExternalLinkage = InitializeJsPropFromNodeObject(new AWTapExternalLinkage(), linkNode, personLinkagesXfm);

								if (tempAWTapPerson.ExternalLinkage?.References?.Any() == true)
								{
									foreach (var personLink in tempAWTapPerson.ExternalLinkage.References)
									{
										if (personContainerDic.TryGetValue(personLink, out var implicitPersonNode))
										{
											var linkPerson = InitializeJsPropFromNodeObject(new AWTapPerson { Id = personLink }, implicitPersonNode);
											if (!(string.IsNullOrEmpty(linkPerson.FirstName) && string.IsNullOrEmpty(linkPerson.LastName)))
											{
												tempAWTapPerson.FirstName = linkPerson.FirstName;
												tempAWTapPerson.LastName = linkPerson.LastName;
											}
											if (tempAWTapPerson.ExternalLinkage is AWTapExternalLinkage internalLinkage)
											{
												internalLinkage.ManuallyModified = true;
											}
											if (string.IsNullOrEmpty(tempAWTapPerson.MediaID) && !string.IsNullOrEmpty(linkPerson.MediaID))
											{
												tempAWTapPerson.SyncableMediaPrefixPrimaryMedia = linkPerson.MediaID;
											}
										}
									}
								}
							}
							else
							{
								tempAWTapPerson.ExternalLinkage = new AWTapExternalLinkage
								{
									References = new[] { implicitPerson.Key },
									ManuallyModified = tempAWTapPerson.CreationDate != tempAWTapPerson.ModificationDate
								};
							}
						}
					}
					tap.Persons.AddRange(implicitPersons.Values.ToList());

				}

				// LinkedPersons gets the distinct non-empty ids of all tap persons, including the
				// implicit ones just appended.
				if (tap.Persons?.Any() == true)
				{
					var audioMetadata = tap.TapFile?.Metadata as AWTapMetadata;

					if (audioMetadata != null)
					{
						var metaPersons = new HashSet<string>();
						foreach (var person in tap.Persons)
						{
							if (!string.IsNullOrEmpty(person?.Id) && !metaPersons.Contains(person.Id))
							{
								metaPersons.Add(person.Id);
							}
						}
						audioMetadata.LinkedPersons = metaPersons;
					}
				}
			}

			return rtn;
		}

		/// <summary>
		/// Builds the .tap file for one tap and returns its path. It returns null if the download
		/// is canceled or the zip cannot be written. The delegate receives every media id with its
		/// target folder and reports cancel and error flags.
		/// </summary>
		public static async Task<string> CreateTapFileFromAWTapData(IAWTapDataJSON tapData, Func<IList<(string id, string downloadDir, bool allowEncryptedMedia)>, IProgressCallback, int, CancellationToken, Task<(bool isCanceled, bool isError)>> downloadMediaAction, IProgressCallback progressDlg, int current, CancellationToken token)
		{
			if (!Directory.Exists(AWTapDownloadPath))
			{
				Directory.CreateDirectory(AWTapDownloadPath);
			}
			// The source folder is named by the tap's server id, so running twice for the same tap
			// reuses the same folder.
			var tapSourcesDir = Path.Combine(AWTapDownloadPath, tapData.TapFile.ServerId);

			var tapName = tapData.TapFile.Name?.Trim();
			if (string.IsNullOrEmpty(tapName))
			{
				tapName = GlobalStrings.UntitledPhoto;
			}

			// Output is <download root>/<Name>_<ServerId>/<trimmed name>.tap. For Name "Trip " and
			// ServerId "s1" that is folder "Trip _s1" and file "Trip.tap", because only the file
			// part uses the trimmed name.
			var tapFilePath = Path.Combine(Directory.GetParent(tapSourcesDir)?.FullName ?? string.Empty, (tapData.TapFile?.Name ?? GlobalStrings.UntitledPhoto) + "_" + (tapData.TapFile?.ServerId ?? Guid.NewGuid().ToString()), tapName + ".tap");

			var tapDataFilePath = Path.Combine(tapSourcesDir, AWJsonDataFileName);

			if (!Directory.Exists(tapSourcesDir))
			{
				Directory.CreateDirectory(tapSourcesDir);
			}

			// Deleting first makes the append below write a fresh file instead of extending an
			// older one.
			if (FileUtils.Exists(tapDataFilePath))
			{
				FileUtils.Delete(tapDataFilePath);
			}

			// DefaultValueHandling.Ignore leaves members holding their type's default value out of
			// the JSON.
			var settings = new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore };

			var jsonData = JsonConvert.SerializeObject(tapData, settings);
			File.AppendAllText(tapDataFilePath, jsonData);

			// Every entry targets the same source folder and is requested as not encrypted;
			// thumbnail, image and background sound come first, then each fragment's audio.
			var tapMedia = new List<(string id, string downloadDir, bool encrypted)>();

			if (tapData.TapFile.ThumbnailServerMediaId != null)
			{
				tapMedia.Add((tapData.TapFile.ThumbnailServerMediaId, tapSourcesDir, false));
			}

			if (tapData.TapFile.ImageServerMediaId != null)
			{
				tapMedia.Add((tapData.TapFile.ImageServerMediaId, tapSourcesDir, false));
			}

			if (tapData.TapFile.BackGroundSoundServerMediaId != null)
			{
				tapMedia.Add((tapData.TapFile.BackGroundSoundServerMediaId, tapSourcesDir, false));
			}

			// Media id to final fragment file name. When two fragments share a media id, the later
			// fragment's name wins.
			Dictionary<string, string> audioFilesToRename = new Dictionary<string, string>();

			foreach (var spot in tapData.TapFile.Spots)
			{
				if (spot.MediaFragments?.Any() == true)
				{
					foreach (var mediaFragment in spot.MediaFragments)
					{
						tapMedia.Add((mediaFragment.MediaId, tapSourcesDir, false));
						audioFilesToRename[mediaFragment.MediaId] = mediaFragment.FileName;
					}
				}
			}

			// A canceled download returns null and leaves the source folder and JSON in place.
			var tempDict = await downloadMediaAction.Invoke(tapMedia, progressDlg, current, token);

			if (tempDict.isCanceled)
			{
				return null;
			}

			var filesToDelete = new List<string>();

			// The role checks are not exclusive, so one media id can act as image, thumbnail,
			// music and fragment at once. Deleting originals only after the loop lets each role
			// copy from the same downloaded file.
			foreach (var entry in tapMedia)
			{
				var mediaId = entry.id;
				var destDir = entry.downloadDir;

				if (mediaId == tapData.TapFile.ImageServerMediaId)
				{
					CheckAndCopyToJpeg(destDir, mediaId, tapData, "image", ref filesToDelete);
				}

				if (mediaId == tapData.TapFile.ThumbnailServerMediaId)
				{
					CheckAndCopyToJpeg(destDir, mediaId, tapData, "thumbnail", ref filesToDelete);
				}

				if (mediaId == tapData.TapFile.BackGroundSoundServerMediaId)
				{
					// Background sound is expected as <mediaId>.m4a and is copied to
					// backgroundMusic.m4a; if the file is absent nothing happens.
					var backgroundMusicPath = Path.Combine(destDir, mediaId + ".m4a");
					if (FileUtils.Exists(backgroundMusicPath))
					{
						var backgroundMusicPath2 = Path.Combine(destDir, "backgroundMusic.m4a");
						FileUtils.Copy(backgroundMusicPath, backgroundMusicPath2, false);
						filesToDelete.Add(backgroundMusicPath);
					}
				}

				if (audioFilesToRename.TryGetValue(mediaId, out var audioFileName))
				{
					var oldName = Path.Combine(destDir, mediaId + ".m4a");
					var newName = Path.Combine(destDir, audioFileName);
					// The fragment name must resolve inside the folder, so a name such as
					// "../x.m4a" is skipped. A name that already exists is left alone too.
					if (IsInsideDirectory(destDir, newName) && FileUtils.Exists(oldName) && !FileUtils.Exists(newName))
					{
						FileUtils.Copy(oldName, newName, false);
						filesToDelete.Add(oldName);
					}
				}
			}

			// Deferred deletion of the downloaded originals whose content was copied under role or
			// fragment names.
			foreach (var temp in filesToDelete)
			{
				if (FileUtils.Exists(temp))
				{
					FileUtils.Delete(temp);
				}
			}

			//Copy cached Thumbnail if needed
			if (FileUtils.Exists(tapData.TapFile.CachedThumbnailFilePath))
			{
				// The cached thumbnail is used only when no thumbnail came from the download, and
				// it is converted to JPEG when its extension is neither .jpg nor .jpeg.
				var thumbPath = Path.Combine(tapSourcesDir, "thumbnail" + (AlbumWalkTapFile.UseMediaFileExtensions ? ".jpeg" : ""));
				if (!FileUtils.Exists(thumbPath))
				{
					var thumbnailName =
						tapData.TapFile.CachedThumbnailFilePath;

					//Convert from what ever to a jpeg file
					var extension =
						Path.GetExtension(thumbnailName)?.ToLowerInvariant();
					if (extension != ".jpg" && extension != ".jpeg")
					{
						thumbnailName =
							ImageUtils.ConvertImageToJpg(thumbnailName);
					}

					FileUtils.Copy(thumbnailName, thumbPath, false);
				}
			}

			// Each spot's transcription file is deleted and rewritten from CitationText, so a spot
			// without text ends up with no file. Names that resolve outside the folder are skipped
			// entirely.
			foreach (var spot in tapData.TapFile.Spots)
			{
				var transFilePath = Path.Combine(tapSourcesDir, spot.TranscriptionFilename ?? "");
				if (!string.IsNullOrEmpty(spot.TranscriptionFilename) && !IsInsideDirectory(tapSourcesDir, transFilePath))
				{
					continue;
				}

				if (FileUtils.Exists(transFilePath))
				{
					FileUtils.Delete(transFilePath);
				}

				if (!string.IsNullOrEmpty(spot.CitationText))
				{
					File.WriteAllText(transFilePath, spot.CitationText);
				}
			}

			// The whole source folder is zipped recursively with no file filter and then deleted.
			// isZipped separates a failed zip, which returns null, from a failed cleanup, which
			// still returns the path.
			var fastZip = new FastZip();
			var isZipped = false;
			try
			{
				var destPath = Directory.GetParent(tapFilePath)?.FullName;
				if (!Directory.Exists(destPath))
				{
					Directory.CreateDirectory(destPath ?? string.Empty);
				}

				fastZip.CreateZip(tapFilePath, tapSourcesDir, true, null);
				isZipped = true;
				Directory.Delete(tapSourcesDir, true);
			}
			catch (Exception)
			{
				// A tap file that could not be written is no result; one whose sources stay undeleted is.
				if (!isZipped)
					return null;
			}

			return tapFilePath;
		}

		/// <summary>
		/// Appending a separator to the normalized base stops sibling prefixes from matching. With
		/// base "C:\a\b", "C:\a\bc\x" fails while "C:\a\b\x" passes; the comparison ignores case.
		/// </summary>
		private static bool IsInsideDirectory(string baseDir, string path)
		{
			var basePath = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			var fullPath = Path.GetFullPath(path);
			return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Looks for the downloaded image as &lt;mediaId&gt;.jpeg, .jpg, .png, then the bare id, in
		/// that order, and returns silently if none exists. It converts non-JPEG files and copies
		/// the result to the role name, adding .jpeg when UseMediaFileExtensions is set. The path
		/// it copied from is queued for deletion.
		/// </summary>
		private static void CheckAndCopyToJpeg(string destDir, string mediaId, IAWTapDataJSON tapData, string imageFileName, ref List<string> filesToDelete)
		{
			//Check and fix jpeg issue
			var path = Path.Combine(destDir, mediaId + ".jpeg");
			if (!FileUtils.Exists(path))
			{
				path = Path.Combine(destDir, mediaId + ".jpg");
			}

			if (!FileUtils.Exists(path))
			{
				path = Path.Combine(destDir, mediaId + ".png");
			}

			if (!FileUtils.Exists(path))
			{
				path = Path.Combine(destDir, mediaId);
			}

			if (!FileUtils.Exists(path))
			{
				return;
			}

			//Convert from what ever to a jpeg file
			var extension =
				Path.GetExtension(path)?.ToLowerInvariant();
			if (extension != ".jpg" && extension != ".jpeg")
			{
				path =
					ImageUtils.ConvertImageToJpg(path);
			}

			if (FileUtils.Exists(path))
			{
				var destPath = Path.Combine(destDir, imageFileName + (AlbumWalkTapFile.UseMediaFileExtensions ? ".jpeg" : ""));

				FileUtils.Copy(path, destPath, false);
				filesToDelete.Add(path);
			}
		}

		/// <summary>
		/// Builds one story's tap data, or returns null when the node is null, marked deleted or
		/// removed, or any known story, spot, fragment, image, thumbnail or background media is not
		/// uploaded. Spots get types, fragments, metadata and display names. Persons and objects
		/// referenced by spots and their narrators or interviewers are gathered, linked and added
		/// to the result. A Person spot whose referenced id is unknown adds its spot node to the
		/// shared person dictionary.
		/// </summary>
		public static IAWTapDataJSON ConvertNodeObjectToAWTapStory(NodeObject storyNode, NodeObject albumNode, NodeObject audioTrackContainer, IDictionary<string, MediaObject> mediaDict, IDictionary<string, NodeObject> personContainerDic, IDictionary<string, NodeObject> personLinkContainerDic)
		{
			if (storyNode == null)
			{
				return null;
			}

			if (storyNode.MediaIds.Any(a => mediaDict.ContainsKey(a) && mediaDict[a].IsUploaded == false))
			{
				return null;
			}

			var personLinkagesXfm = new List<(string streamName, string type, Type typeConverter)>
			{
				("References", "personIdentifiers", typeof(IList<string>))
			};

			// Mapping used for every object built here: ShortName from lastName and
			// ObjectDescription from additionalDescription.
			var persistenceFormulaXfm = new List<(string streamName, string type, Type typeConverter)>
			        {
			        ("ShortName",
			        "lastName",
			        typeof(string)),
			        ("ObjectDescription",
			        "additionalDescription",
			        typeof(string))
			        };

			var rtn = new AWTapDataJSON();
			var tap = new AWTap();
			rtn.TapFile = tap;
			rtn.Version = AlbumWalkTapFile.CurrentTAPSpecificationSupportVersion;

			//Init to base
			tap.ClientId = storyNode.ClientId;
			tap.ServerId = storyNode.ServerId;
			tap.MediaIdList = storyNode.MediaIds;

			// Story metadata comes from the node's default mapping. Album values fill only the
			// event and recording fields the story leaves null, while interviewers and narrators
			// are always replaced by the album's lists.
			var parsed = InitializeJsPropFromNodeObject<AWTapMetadata>(new AWTapMetadata(), storyNode);

			tap.Metadata = parsed;

			var metaXfm = new List<(string streamName, string type, Type typeConverter)> {
			        ("EventName", "albumTitle", typeof(string)),
			        ("Narrators", "narratorLinks", typeof(IEnumerable<IAWTapMetaPerson>)),
			        ("Interviewers", "interviewerLinks", typeof(IEnumerable<IAWTapMetaPerson>))
		        };
			var album = InitializeJsPropFromNodeObject<AWTapMetadata>(new AWTapMetadata(), albumNode, metaXfm);

			parsed.EventName ??= album.EventName;
			parsed.EventDate ??= album.EventDate;
			parsed.EventLocation ??= album.EventLocation;
			parsed.EventDescription ??= album.EventDescription;
			parsed.RecordingDate ??= album.RecordingDate;
			parsed.RecordingLocation ??= album.RecordingLocation;
			parsed.Interviewers = album.Interviewers;
			parsed.Narrators = album.Narrators;

			var spots = new List<IAWTapSpot>();
			tap.Spots = spots;

			//Get Story metadata
			var spotXfm = new List<(string streamName, string type, Type typeConverter)>();
			InitializeJsPropFromNodeObject(tap, storyNode, spotXfm);

			if (tap.DateToDelete != null || tap.Removed)
			{
				return null;
			}

			if (string.IsNullOrWhiteSpace(tap.Name))
			{
				tap.Name = GlobalStrings.UntitledPhoto;
			}

			// The story's primary media becomes the tap image and is held to the upload check.
			tap.ImageServerMediaId = tap.SyncableMediaPrefixPrimaryMedia;
			if (tap.ImageServerMediaId != null && mediaDict.ContainsKey(tap.ImageServerMediaId) && mediaDict[tap.ImageServerMediaId].IsUploaded == false)
			{
				return null;
			}

			if (tap.ThumbnailServerMediaId != null && mediaDict.ContainsKey(tap.ThumbnailServerMediaId) && mediaDict[tap.ThumbnailServerMediaId].IsUploaded == false)
			{
				return null;
			}

			var spotList = storyNode.Children.Where(a => a.ObjectType == NodeObject.ObjectTypeEnum.APVSpot).ToList();

			// Persons and objects gathered from all spots, keyed by id; a later write with the
			// same id replaces the earlier one.
			var finalPersons = new Dictionary<string, IAWTapPerson>();
			var finalObjects = new Dictionary<string, IAWTapObject>();
			foreach (var spotNode in spotList)
			{
				if (spotNode.MediaIds.Any(a => mediaDict.ContainsKey(a) && mediaDict[a].IsUploaded == false))
				{
					return null;
				}

				var thisSpot = new AWTapSpot();
				thisSpot.Id = spotNode.ClientId;
				thisSpot.ServerId = spotNode.ServerId;
				thisSpot.MediaIdList = spotNode.MediaIds;

				// Default transcription name is <spot id>.transcription. It is cleared below when
				// the spot has no citation text, so no file is expected.
				thisSpot.TranscriptionFilename = thisSpot.Id + ".transcription";

				var spotXfm2 = new List<(string streamName, string type, Type typeConverter)>
				{
					("PlayIndex", "playIdx", typeof(int)),
					("ReferencedID", "personLinkIdentifier", typeof(string)),
					("Skipped", "skipPlayback", typeof(bool))
				};
				InitializeJsPropFromNodeObject(thisSpot, spotNode, spotXfm2);

				if (string.IsNullOrEmpty(thisSpot.CitationText))
				{
					thisSpot.TranscriptionFilename = null;
				}

				var xfm2 = new List<(string streamName, string type, Type typeConverter)>
				{
					("FileName", "trackIdentifier", typeof(string)),
					("Offset", "offsetInTrack", typeof(double)),
					("Duration", "fragmentDuration", typeof(double))
				};

				//Link together audio tracks to fragments
				var mediaFrags = new List<IAWTapAudioFragment>();
				foreach (var child in spotNode.Children)
				{
					if (child.ObjectType == NodeObject.ObjectTypeEnum.APVAudioFragment)
					{
						var audioFragment = new AWTapAudioFragment();
						audioFragment.Id = child.ClientId;

						InitializeJsPropFromNodeObject(audioFragment, child, xfm2);

						audioFragment.ServerId = child.ServerId;
						// The fragment's media is the first media id of the audio track whose
						// ClientId equals FileName. This lookup must run before .m4a is appended
						// below, or no track would match.
						audioFragment.MediaId = audioTrackContainer?.Children
				.Where(a => a.ObjectType == NodeObject.ObjectTypeEnum.APVAudioTrack)
				.FirstOrDefault(a => a.ClientId == audioFragment.FileName)
				?.MediaIds?.FirstOrDefault();

						if (audioFragment.MediaId != null && mediaDict.ContainsKey(audioFragment.MediaId) && mediaDict[audioFragment.MediaId].IsUploaded == false)
						{
							return null;
						}

						if (!string.IsNullOrWhiteSpace(audioFragment.FileName))
						{
							// Matches the name CreateTapFileFromAWTapData gives the downloaded
							// <mediaId>.m4a when renaming fragment audio.
							audioFragment.FileName += ".m4a";
						}

						mediaFrags.Add(audioFragment);
					}
				}

				thisSpot.MediaFragments = mediaFrags;

				//Type annotation and tracking
				if (string.IsNullOrEmpty(thisSpot.Type))
				{
					if ((thisSpot.Radius ?? 0) > 0)
					{
						thisSpot.Type = "Person";
					}
				}

				if ((thisSpot.Radius ?? 0) <= 0)
				{
					thisSpot.Type = "Narration";
					thisSpot.Radius = null;
					thisSpot.Center = null;
				}


				// A Person spot whose referenced id is unknown registers its own node in the
				// shared person dictionary and is built from it. Later spots, and other stories
				// sharing the dictionary, then resolve that id to this node.
				if (thisSpot.Type == "Person" && !string.IsNullOrEmpty(thisSpot.ReferencedID) && !personContainerDic.TryGetValue(thisSpot.ReferencedID, out var personNodeInner))
				{
					personContainerDic.Add(thisSpot.ReferencedID, spotNode);
					finalPersons[thisSpot.ReferencedID] = InitializeJsPropFromNodeObject(new AWTapPerson { Id = thisSpot.ReferencedID }, spotNode);
				}
				else if (thisSpot.Type == "Object" && !string.IsNullOrEmpty(thisSpot.ReferencedID) && personLinkContainerDic.TryGetValue(thisSpot.ReferencedID, out var linkNode))
				{
					// An Object spot with a link node takes the first linked reference as its
					// ReferencedID. The object is built from that person node when present,
					// otherwise from the spot node itself.
					var linkages = InitializeJsPropFromNodeObject(new AWTapExternalLinkage(), linkNode, personLinkagesXfm);
					if (linkages?.References?.Any() == true)
					{
						thisSpot.ReferencedID = linkages.References.FirstOrDefault();

						if (personContainerDic.TryGetValue(thisSpot.ReferencedID, out var personNode))
						{
							finalObjects[thisSpot.ReferencedID] = InitializeJsPropFromNodeObject(new AWTapObject { Id = thisSpot.ReferencedID }, personNode, persistenceFormulaXfm);
						}
						else
						{
							finalObjects[thisSpot.ReferencedID] = InitializeJsPropFromNodeObject(new AWTapObject { Id = thisSpot.ReferencedID }, spotNode, persistenceFormulaXfm);
						}
					}
				}

				//Spot Metadata
				var metaPersonXfmSpot = new List<(string streamName, string type, Type typeConverter)>
				{
					("Narrators", "narratorLinks", typeof(IEnumerable<IAWTapRelatedMetaPerson>)),
					("Interviewers", "interviewerLinks", typeof(IEnumerable<IAWTapMetaPerson>))
				};
				// Narrators are deduplicated first. MergeNarratorsWithRelationToNarrators then
				// copies relations onto the surviving narrator instances in place.
				var spotMetadata = InitializeJsPropFromNodeObject(new AWTapSpotMetadata(), spotNode, metaPersonXfmSpot);
				thisSpot.Metadata = spotMetadata;
				spotMetadata.Narrators = ClearDuplicatesAndEmptyItems(thisSpot.Metadata.Narrators);
				MergeNarratorsWithRelationToNarrators(((thisSpot.Metadata as AWTapSpotMetadata)?.Narrators), ((thisSpot.Metadata as AWTapSpotMetadata)?.RelationToNarrators), personLinkContainerDic);

				//This is for backwards compatiblity
				if (parsed != null && parsed.Narrators?.Any() == true)
				{
					if (spotMetadata.Narrators == null)
					{
						spotMetadata.Narrators = new List<IAWTapRelatedMetaPerson>();
					}
					// ClearDuplicatesAndEmptyItems returns its input reversed, so spot narrators
					// [a,b] are stored as [b,a] after the first pass. Reversing again and
					// appending story narrators [p1,p2] reversed gives [a,b,p2,p1], which the
					// second pass turns into [p1,p2,b,a]. On a shared id, the story's copy is the
					// one kept.
					spotMetadata.Narrators = spotMetadata.Narrators.Reverse().Concat(parsed.Narrators.Select(a => new AWTapRelatedMetaPerson(a)).Reverse());
					spotMetadata.Narrators = ClearDuplicatesAndEmptyItems(spotMetadata.Narrators);
				}

				// Narrators overwrite earlier entries in finalPersons or finalObjects. A node's
				// type custom property decides whether it is a person or an object, and a node
				// with neither type adds nothing.
				if (thisSpot.Metadata.Narrators?.Any() == true)
				{
					foreach (var narrator in thisSpot.Metadata.Narrators)
					{
						if (narrator.PersonID != null)
						{
							if (personContainerDic.TryGetValue(narrator.PersonID, out var metaNode))
							{
								if (metaNode.CustomProperties.ContainsKey("type") && metaNode.CustomProperties["type"].Equals("Person"))
								{
									finalPersons[narrator.PersonID] = InitializeJsPropFromNodeObject(new AWTapPerson { Id = narrator.PersonID }, metaNode);
								}
								else if (metaNode.CustomProperties.ContainsKey("type") && metaNode.CustomProperties["type"].Equals("Object"))
								{
									finalObjects[narrator.PersonID] = InitializeJsPropFromNodeObject(new AWTapObject { Id = narrator.PersonID }, metaNode, persistenceFormulaXfm);
								}
							}
							else
							{
								if (narrator is AWTapRelatedMetaPerson metaPerson && !string.IsNullOrWhiteSpace(metaPerson.ManuallyEnteredNameInternal))
								{
									finalPersons[narrator.PersonID] = new AWTapPerson()
									{
										Id = narrator.PersonID,
										FirstName = metaPerson.ManuallyEnteredNameInternal
									};
								}
							}
						}
					}
				}

				//This is for backwards compatiblity
				if (parsed != null && parsed.Interviewers?.Any() == true)
				{
					if (spotMetadata.Interviewers == null)
					{
						spotMetadata.Interviewers = new List<IAWTapMetaPerson>();
					}

					// Same ordering as narrators: spot interviewers [i1,i2] with story [q1] become
					// [i2,i1,q1], and the deduplication below yields [q1,i1,i2].
					spotMetadata.Interviewers = spotMetadata.Interviewers.Reverse()
					.Concat(parsed.Interviewers.Reverse());

				}

				// Runs even without story interviewers, so spot interviewers are always
				// deduplicated and reversed.
				spotMetadata.Interviewers = ClearDuplicatesAndEmptyItems(thisSpot.Metadata.Interviewers);

				if (thisSpot.Metadata.Interviewers?.Any() == true)
				{
					// Unlike narrators, interviewers only fill ids not already present, so a
					// narrator's entry for the same id is kept.
					foreach (var narrator in thisSpot.Metadata.Interviewers)
					{
						if (narrator.PersonID != null)
						{
							if (personContainerDic.TryGetValue(narrator.PersonID, out var metaNode))
							{
								if (metaNode.CustomProperties.ContainsKey("type") && metaNode.CustomProperties["type"].Equals("Person"))
								{
									if (!finalPersons.ContainsKey(narrator.PersonID))
									{
										finalPersons[narrator.PersonID] = InitializeJsPropFromNodeObject(new AWTapPerson { Id = narrator.PersonID }, metaNode);
									}
								}
								else if (metaNode.CustomProperties.ContainsKey("type") && metaNode.CustomProperties["type"].Equals("Object"))
								{
									if (!finalObjects.ContainsKey(narrator.PersonID))
									{
										finalObjects[narrator.PersonID] = InitializeJsPropFromNodeObject(new AWTapObject { Id = narrator.PersonID }, metaNode, persistenceFormulaXfm);
									}
								}
							}
							else
							{
								if (narrator is AWTapMetaPerson metaPerson && !string.IsNullOrWhiteSpace(metaPerson.ManuallyEnteredNameInternal) && narrator.PersonID != null && !finalPersons.ContainsKey(narrator.PersonID))
								{
									finalPersons[narrator.PersonID] = new AWTapPerson()
									{
										Id = narrator.PersonID,
										FirstName = metaPerson.ManuallyEnteredNameInternal
									};
								}
							}
						}
					}
				}

				//This is for backwards compatiblity
				if (parsed.RecordingLocation != null && spotMetadata.RecordingLocation == null)
				{
					// A recording location set on the story fills the spot only when the spot has
					// none.
					spotMetadata.RecordingLocation = parsed.RecordingLocation;
				}

				// The spot's display name is dropped entirely when last, first, nick and
				// additional description are all empty.
				thisSpot.LocalName = InitializeJsPropFromNodeObject<AWTapLocalSpotName>(new AWTapLocalSpotName(), spotNode);

				if (string.IsNullOrEmpty(thisSpot.LocalName?.Last))
				{
					if (string.IsNullOrEmpty(thisSpot.LocalName?.First))
					{
						if (string.IsNullOrEmpty(thisSpot.LocalName?.Nick))
						{
							if (string.IsNullOrEmpty(thisSpot.LocalName?.AdditionalDescription))
							{
								thisSpot.LocalName = null;
							}
						}
					}
				}

				if (thisSpot.LocalName != null)
				{
					if (thisSpot.LocalName is AWTapLocalSpotName thisAwTapLocalSpotName)
					{
						// Person and narration spots show "First Last" when both exist, else
						// whichever part exists. Object spots prefer Last over First and never
						// combine them: First "Ann" and Last "Lee" give "Ann Lee" for a person and
						// "Lee" for an object.
						if (thisSpot.Type == "Person" || thisSpot.Type == "Narration")
						{
							if (!string.IsNullOrEmpty(thisAwTapLocalSpotName.First) && !string.IsNullOrEmpty(thisAwTapLocalSpotName.Last))
							{
								thisAwTapLocalSpotName.ShortName = thisAwTapLocalSpotName.First + " " + thisAwTapLocalSpotName.Last;
							}
							else if (!string.IsNullOrEmpty(thisAwTapLocalSpotName.Last))
							{
								thisAwTapLocalSpotName.ShortName = thisAwTapLocalSpotName.Last ?? "";
							}
							else if (!string.IsNullOrEmpty(thisAwTapLocalSpotName.First))
							{
								thisAwTapLocalSpotName.ShortName = thisAwTapLocalSpotName.First ?? "";
							}
						}
						else if (thisSpot.Type == "Object")
						{
							if (!string.IsNullOrEmpty(thisAwTapLocalSpotName.Last))
							{
								thisAwTapLocalSpotName.ShortName = thisAwTapLocalSpotName.Last ?? "";
							}
							else if (!string.IsNullOrEmpty(thisAwTapLocalSpotName.First))
							{
								thisAwTapLocalSpotName.ShortName = thisAwTapLocalSpotName.First ?? "";
							}
						}
					}
				}

				spots.Add(thisSpot);
			}

			//Get background music
			var bgmXfm = new List<(string streamName, string type, Type typeConverter)> {
			        ("Filename", "backgroundMusicBundledFileName", typeof(string)),
			        ("Name", "backgroundMusicName", typeof(string))
		        };
			var bgm = new AWTapBackgroundMusic();
			InitializeJsPropFromNodeObject(bgm, storyNode, bgmXfm);
			// Music named in MappedBgMusicNames is treated as bundled: the server media id is
			// dropped and removed from the media list, so it is neither downloaded nor
			// upload-checked. Otherwise a server media id is used, or failing that a bundled file
			// name alone.
			if (!string.IsNullOrWhiteSpace(bgm.SyncableMediaPrefixBackgroundSound) || !string.IsNullOrWhiteSpace(bgm.Filename) || !string.IsNullOrWhiteSpace(bgm.Name))
			{
				if (bgm.Name != null && AlbumWalkTapFile.MappedBgMusicNames.ContainsKey(bgm.Name))
				{
					tap.BackGroundSoundServerMediaId = null;
					tap.MediaIdList.Remove(bgm.SyncableMediaPrefixBackgroundSound);
					tap.BackgroundMusic = bgm;
				}
				else if (!string.IsNullOrEmpty(bgm.SyncableMediaPrefixBackgroundSound))
				{
					tap.BackGroundSoundServerMediaId = bgm.SyncableMediaPrefixBackgroundSound;
					tap.BackgroundMusic = bgm;
				}
				else if (!string.IsNullOrEmpty(bgm.Filename))
				{
					tap.BackgroundMusic = bgm;
				}
			}

			if (tap.BackGroundSoundServerMediaId != null && mediaDict.ContainsKey(tap.BackGroundSoundServerMediaId) && mediaDict[tap.BackGroundSoundServerMediaId].IsUploaded == false)
			{
				return null;
			}

			// Same linkage resolution as for implicit album persons: the last referenced person
			// with a name supplies both name parts. Persons without a link node reference only
			// themselves.
			foreach (var kvp in finalPersons)
			{
				if (kvp.Value is AWTapPerson person)
				{
					if (personLinkContainerDic.TryGetValue(kvp.Key, out var linkNode))
					{
						person.ExternalLinkage = InitializeJsPropFromNodeObject(new AWTapExternalLinkage(), linkNode, personLinkagesXfm);

						if (person.ExternalLinkage?.References?.Any() == true)
						{
							foreach (var personLink in person.ExternalLinkage.References)
							{
								if (personContainerDic.TryGetValue(personLink, out var implicitPersonNode))
								{
									var linkPerson = InitializeJsPropFromNodeObject(new AWTapPerson { Id = personLink }, implicitPersonNode);
									if (!(string.IsNullOrEmpty(linkPerson.FirstName) && string.IsNullOrEmpty(linkPerson.LastName)))
									{
										person.FirstName = linkPerson.FirstName;
										person.LastName = linkPerson.LastName;
									}
									if (person.ExternalLinkage is AWTapExternalLinkage internalLinkage)
									{
										internalLinkage.ManuallyModified = true;
									}
									if (string.IsNullOrEmpty(person.MediaID) && !string.IsNullOrEmpty(linkPerson.MediaID))
									{
										person.SyncableMediaPrefixPrimaryMedia = linkPerson.MediaID;
									}
								}
							}
						}
					}
					else
					{
						person.ExternalLinkage = new AWTapExternalLinkage
						{
							References = new[] { kvp.Key },
							ManuallyModified = person.CreationDate != person.ModificationDate
						};
					}
				}
			}

			// Objects are appended by Concat, which keeps whatever the result already held ahead
			// of the new ones.
			rtn.Persons.AddRange(finalPersons.Values.ToList());
			rtn.Objects = rtn.Objects.Concat(finalObjects.Values.ToList());

			return rtn;
		}

		/// <summary>
		/// Sets Relation on narrator instances in place. A narrator with a person id matches
		/// relations whose id is its own or any id its link node references. A narrator without an
		/// id matches relations without an id by manually entered name. When several relations
		/// match, the last one wins.
		/// </summary>
		private static void MergeNarratorsWithRelationToNarrators(IEnumerable<IAWTapRelatedMetaPerson> narrators, IEnumerable<IAWTapRelatedMetaPerson> relationToNarrators, IDictionary<string, NodeObject> personLinkContainerDic)
		{
			var xfm = new List<(string streamName, string type, Type typeConverter)> {
				("References", "personIdentifiers", typeof(IList<string>))
			};

			// With no narrators there is nothing to set, so the relation list is ignored.
			if (narrators is null || !narrators.Any()) return;

			foreach (var narrator in narrators)
			{
				if (narrator is AWTapRelatedMetaPerson narratorInternal)
				{
					if (!string.IsNullOrEmpty(narratorInternal.PersonID))
					{
						HashSet<string> names = new HashSet<string>();
						names.Add(narratorInternal.PersonID);
						if (personLinkContainerDic.TryGetValue(narratorInternal.PersonID, out var linkNode))
						{
							var linkages = InitializeJsPropFromNodeObject(new AWTapExternalLinkage(), linkNode, xfm);
							if (linkages?.References?.Any() == true)
							{
								foreach (var personLink in linkages.References)
								{
									if (!names.Contains(personLink))
									{
										names.Add(personLink);
									}
								}
							}
						}
						if (relationToNarrators != null && relationToNarrators.Any())
						{
							foreach (var relation in relationToNarrators)
							{
								if (!string.IsNullOrEmpty(relation.PersonID) && names.Contains(relation.PersonID))
								{
									narratorInternal.Relation = relation.Relation;
								}
							}
						}


					}
					else if (!string.IsNullOrEmpty(narratorInternal.ManuallyEnteredName))
					{
						if (relationToNarrators != null && relationToNarrators.Any())
						{
							foreach (var relation in relationToNarrators)
							{
								if (string.IsNullOrEmpty(relation.PersonID) && narratorInternal.ManuallyEnteredName.Equals(relation.ManuallyEnteredName, StringComparison.InvariantCulture))
								{
									narratorInternal.Relation = relation.Relation;
								}
							}
						}
					}
					
				}
			}
		}

		/// <summary>
		/// Walks the list backwards and keeps the first item seen for each person id, or for each
		/// manual name when the id is empty, dropping items with neither. The result is in reverse
		/// order: [A,B,C,A] gives [A,C,B]. Ids and manual names share one set, so a manual name
		/// equal to an id counts as a duplicate. Null or empty input is returned as is.
		/// </summary>
		private static IEnumerable<T> ClearDuplicatesAndEmptyItems<T>(IEnumerable<T> metaPersons) where T: IAWTapMetaPerson
		{
			if (metaPersons is null || !metaPersons.Any()) return metaPersons;

			HashSet<string> dupMetaPersons = new HashSet<string>();

			var rtnList = new List<T>();
			foreach (var temp in metaPersons.Reverse())
			{
				if (string.IsNullOrEmpty(temp.PersonID) || !dupMetaPersons.Contains(temp.PersonID))
				{
					if (!string.IsNullOrEmpty(temp.PersonID) || !dupMetaPersons.Contains(temp.ManuallyEnteredName))
					{
						if (!string.IsNullOrEmpty(temp.PersonID) || !string.IsNullOrEmpty(temp.ManuallyEnteredName))
						{
							rtnList.Add(temp);
							if (!string.IsNullOrEmpty(temp.PersonID))
							{
								dupMetaPersons.Add(temp.PersonID);
							}

							if (string.IsNullOrEmpty(temp.PersonID))
							{
								dupMetaPersons.Add(temp.ManuallyEnteredName);
							}
						}
					}
				}
			}
			return rtnList;
		}

		/// <summary>
		/// Single entry point for reading node custom properties into an object. A null node passes
		/// null properties, and the result is whatever AlbumWalkDeserializationUtils returns.
		/// </summary>
		private static T InitializeJsPropFromNodeObject<T>(T objToInit, NodeObject node, IList<(string streamName, string type, Type typeConverter)> additionalPropertyMapping = null) where T : class
		{
			return AlbumWalkDeserializationUtils.InitializeJsPropFromValues(objToInit, node?.CustomProperties, additionalPropertyMapping);
		}
	}
}
