// The start: a console program doing the host program's part and no more. It points the engine's four clients
// and its notification address at the cloud stand-in (SYNC_JALTALOR_CLOUD, or --cloud URL), creates
// FtmCloudSyncService as the host does (signing in again from the token the host's settings file keeps), and
// runs one command per job through the engine's public API, printing what comes back.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FTM.Connectivity;
using FTM.Data.DB.SQLite;
using FTM.Shared;
using FTM.Shared.Services;
using Microsoft.Practices.CompositeUI;
using Sync.JALTALOR;
using Sync.JALTALOR.AlbumWalk;
using Sync.JALTALOR.AlbumWalkGallery.Model;
using Sync.JALTALOR.CloudServices;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.DownloadingServices;
using Sync.JALTALOR.Utils;

namespace Example
{
    /// <summary>
    /// All commands share the static Cloud service and Host container; Main sets Cloud before any
    /// command runs and disposes it when the command ends, so only one command runs per process.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Assigned once in Main before the chosen command runs. Every command, Gallery, FileSync
        /// and SyncOnce read it, so none of them may be called before Main creates it.
        /// </summary>
        static FtmCloudSyncService Cloud;
        /// <summary>The host's CAB container: the tree's sync service is built up in it, as the host does.</summary>
        static readonly WorkItem Host = new WorkItem();

        /// <summary>
        /// Keyed by the first program argument. Each entry holds the usage text, a description, the
        /// least count of arguments after the command name, and the job that receives only those
        /// arguments. Main checks the count first: "rename abc" gives 1 &lt; 2, so usage is printed
        /// and the exit code is 2. Arguments are positional, so a name with spaces must be quoted
        /// to arrive as one argument.
        /// </summary>
        static readonly Dictionary<string, (string args, string what, int min, Func<string[], Task> run)> Commands = new()
        {
            ["register"] = ("<email> <password> [first] [last]", "sign up a new user", 2, async a =>
            {
                // First and last names fall back to "Ann" and "Lee" through Opt when omitted. The
                // date, "US" and "en" are fixed values passed alongside the email and password.
                await Cloud.SSORegisterAsync(a[0], Opt(a, 2, "Ann"), Opt(a, 3, "Lee"), a[1], new DateTime(1970, 1, 2), "US", null, null, "en");
                Console.WriteLine($"Registered {a[0]}.");
            }),
            ["login"] = ("<email> <password>", "sign in (kept in the host's settings file for the next runs)", 2, async a =>
            {
                await Cloud.SSOLoginAsync(a[0], a[1]);
                Settings.Default.SCldUN = a[0]; // the host keeps the signed-in email for the next start
                Settings.Default.Save();
                // IsLoggedIn is read after the call, so the message reflects the service's state
                // rather than the call merely returning.
                Console.WriteLine(Cloud.IsLoggedIn ? $"Signed in as {a[0]}, user id {Cloud.Id}." : "Not signed in.");
            }),
            ["logout"] = ("", "sign out", 0, async a =>
            {
                await Cloud.SSOLogoutAsync();
                Console.WriteLine($"Signed out; signed in: {Cloud.IsLoggedIn}.");
            }),
            ["whoami"] = ("", "profile, used size, subscription state and prices", 0, async a =>
            {
                // Two profile services are used: the sign-in service's profile supplies the email
                // and id, and the other supplies the name, sizes, expiry and subscription.
                var user = await Cloud.SSOGetUserProfileService().GetUserProfileAsync();
                var profile = Cloud.GetUserProfileService();
                var web = await profile.GetProfileAsync();
                var (usedKb, maxKb, limitKb) = await profile.GetUserSizeInKbAsync(TimeSpan.Zero);
                var expired = await profile.GetIsExpired();
                // Awaited before the prices are printed below, so BasicPlanPrice and
                // MediaPlanPrice are read after this update.
                await profile.SubscriptionService.UpdateSubscriptionPrices();
                Console.WriteLine($"{web.FirstName} {web.LastName} <{user.Email}>, user id {user.Id}, last login {web.LastLogin}");
                Console.WriteLine($"Used {usedKb} KB of {maxKb} KB (limit {limitKb} KB)");
                Console.WriteLine($"Subscription expired: {expired}, trial: {profile.IsTrialAccount}, media allowed: {profile.IsMediaAllowed}, plan: {profile.UserSubscriptionTitle}");
                Console.WriteLine($"Prices: basic {profile.SubscriptionService.BasicPlanPrice}, with media {profile.SubscriptionService.MediaPlanPrice}");
            }),
            ["change-password"] = ("<old> <new>", "change the signed-in user's password", 2, async a =>
            {
                // The new password is given for both of the last two parameters, so the two always
                // match.
                await Cloud.SSOGetUserProfileService().ChangePasswordAsync(a[0], a[1], a[1]);
                Console.WriteLine("Password changed.");
            }),
            ["forgot-password"] = ("<email>", "ask for a password-restore mail", 1, async a =>
            {
                // Uses the new-user profile service, and Main lets this command run while signed
                // out.
                await Cloud.SSOGetNewUserProfileService().ForgotPassword(a[0]);
                Console.WriteLine($"Restore mail asked for {a[0]}.");
            }),
            ["verify-email"] = ("<email>", "what the sign-in service knows of an email", 1, async a =>
            {
                // The answer is a tuple of eight values, printed by position below.
                var v = await Cloud.GetEmailVerificationData(a[0], default);
                // In the order of the sign-in service's answer (FtmUserProfileService.GetEmailVerificationData).
                Console.WriteLine($"{a[0]}: eligible {v.Item1}, created {v.Item2}, signed in {v.Item3}, has a tree {v.Item4}, paid {v.Item5}, expired {v.Item6}, expires {v.Item7}, plan {v.Item8}");
            }),
            ["new-tree"] = ("<file.ftm>", "make a small local tree (host stand-in's sample)", 1, a =>
            {
                // GetFullPath comes first, so a bare name such as "tree.ftm" yields the current
                // directory rather than an empty directory name, which CreateDirectory would
                // reject.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(a[0])));
                var tree = SampleTree.Create(Path.GetFullPath(a[0]), FileUtils.GetMediaDirectory(a[0]));
                // The tree is closed in finally, so the file is released even if printing throws.
                try { PrintTree(tree); }
                finally { tree.Close(); }
                return Task.CompletedTask;
            }),
            ["edit"] = ("<file.ftm> <person-id> <name>", "name a person in the local tree (added if missing), as the host's editor does", 3, a => WithTree(a[0], tree =>
            {
                // The statement runs through the database's own queue and connection rather than a
                // separate connection to the file.
                tree.DatabaseManager.DatabaseQueue.ExecuteSync(conn =>
                {
                    // An upsert on ID. "edit t.ftm 2 Bo" inserts person 2 if it is absent,
                    // otherwise it only replaces that person's FullName.
                    using var cmd = new SQLiteCommand("INSERT INTO Person (ID, FullName) VALUES (?, ?) ON CONFLICT (ID) DO UPDATE SET FullName = excluded.FullName", conn);
                    // long.Parse throws FormatException on a non-numeric id. Main catches it,
                    // reports it and exits with 1.
                    cmd.Parameters.Add(new SQLiteParameter { Value = long.Parse(a[1]) });
                    cmd.Parameters.Add(new SQLiteParameter { Value = a[2] });
                    cmd.ExecuteNonQuery();
                });
                PrintTree(tree);
                // Shows whether the tree's journal recorded the edit as a change for the next
                // sync.
                Console.WriteLine($"Changes to sync: {tree.DatabaseManager.GetTreeVaultJournalProvider().HasChanges}");
                return Task.CompletedTask;
            })),
            ["upload"] = ("<file.ftm>", "first upload of a local tree (it is then linked)", 1, a => WithTree(a[0], async tree =>
            {
                // The upload takes its media, sticky-note and dynamic-filter managers from this
                // NextDB.
                var db = tree.DatabaseManager.NextDB;
                Settings.Default.TreeVaultIncludeMedia = true; // the host's "include media" choice, kept for the tree's syncs
                Settings.Default.Save();
                // Both the upload service and the returned sync service are disposed when the job
                // ends, after the sync has run.
                using var upload = new JaltalorCloudTreeUploadService(Cloud);
                using var sync = await upload.Upload(tree, db.DbMediaFileManager, db.DbStickyNoteManager, DocumentType.TreeVaultDoc,
                    FileUtils.GetMediaDirectory(tree.FileName), null, Settings.Default, db.DbDynamicFilterManager);
                // When no sync service comes back, the id is read from the tree's journal provider
                // instead.
                Console.WriteLine($"Uploaded; linked to cloud tree {sync?.SyncId ?? tree.DatabaseManager.GetTreeVaultJournalProvider().SyncId.ToString()}");
                if (sync == null)
                    return; // signed out meanwhile: the engine hands back no sync service
                // The host keeps the tree's sync service running, and its first sync sends the media: run it once, as sync does.
                await SyncOnce(Host.BuildUp(sync), tree);
            })),
            ["trees"] = ("", "list the user's cloud trees", 0, async a =>
            {
                // TimeSpan.Zero is passed as the time argument, as in the other queries here. The
                // "u" format prints ModifyDate as a sortable universal date.
                foreach (var doc in await Cloud.Documents.GetListOfDocuments(TimeSpan.Zero))
                    Console.WriteLine($"{doc.SyncId}  {doc.DocName}  {doc.PersonsCount} persons, {doc.MediaCount} media, {doc.DBSize} KB, modified {doc.ModifyDate:u}");
            }),
            ["info"] = ("<tree-id>", "a cloud tree's info and status", 1, async a =>
            {
                // The model and the status are fetched separately for the same document.
                var doc = Cloud.Documents.GetDocument(a[0]);
                var model = await doc.GetModel(TimeSpan.Zero);
                var status = await doc.GetDocumentStatus(TimeSpan.Zero);
                Console.WriteLine($"{model.DocName}: {model.PersonsCount} persons, home person {model.HomePerson}, uploaded {model.DatabaseAlreadyUploaded}, exists {status.Exists}, last machine {model.LastMachine}");
            }),
            ["rename"] = ("<tree-id> <new name>", "rename a cloud tree", 2, async a =>
            {
                var doc = Cloud.Documents.GetDocument(a[0]);
                await doc.UpdateName(a[1]);
                // The model is read again after the rename, so the printed name is the one the
                // cloud now holds.
                Console.WriteLine($"Renamed to {(await doc.GetModel(TimeSpan.Zero)).DocName}");
            }),
            ["download"] = ("<tree-id> <new-file.ftm>", "download a cloud tree into a new local tree", 2, async a =>
            {
                var path = Path.GetFullPath(a[1]);
                // Builds a download service for the cloud document, targeting the full path and
                // its media folder. DownloadAsync then fills the new file, which WithTree opens
                // only afterwards to print it.
                var download = new TreeDownloadAggregatorService().CreateDownloadService(Cloud.Documents.GetDocument(a[0]), path, FileUtils.GetMediaDirectory(path), null, true);
                await download.DownloadAsync();
                await WithTree(path, tree => { PrintTree(tree); return Task.CompletedTask; });
            }),
            ["sync"] = ("<file.ftm>", "sync a linked tree's changes, its media and sticky notes", 1, a => WithTree(a[0], async tree =>
            {
                // The tree's changes and media are synced first; sticky notes follow as a separate
                // service.
                using var sync = FileSync(tree);
                await SyncOnce(sync, tree);
                await sync.StickyNoteSyncService.StartSyncingAsync();
                await Task.Delay(3000); // the sticky-note service pushes local changes every 2 s
                // Awaited inside the job, so the notes service has stopped before WithTree closes
                // the tree.
                await sync.StickyNoteSyncService.StopSyncingAsync();
                Console.WriteLine($"Subscription expired: {Cloud.IsSubscriptionExpired}");
            })),
            ["delete"] = ("<tree-id>", "delete a cloud tree", 1, async a =>
            {
                await Cloud.Documents.DeleteDocument(a[0]);
                Console.WriteLine($"Deleted {a[0]}");
            }),
            ["share"] = ("<tree-id> <email>", "invite a viewer of a cloud tree", 2, async a =>
            {
                var doc = Cloud.Documents.GetDocument(a[0]);
                // Collects the SharingOperationCompleted event. The handler is attached before
                // ShareDocument, so an event raised during that call is not missed, and
                // TrySetResult ignores any later event.
                var completed = new TaskCompletionSource<TreeSharingOperationCompletedEventArgs>();
                doc.SharingOperationCompleted += (s, e) => completed.TrySetResult(e);
                // The tree's current name from its model is passed along with the invitation.
                var shared = await doc.ShareDocument(new List<PersonalizedInvitation> { new PersonalizedInvitation(a[1]) }, (await doc.GetModel()).DocName);
                // WaitAsync throws TimeoutException if no completion event arrives within 10 s,
                // and Main then reports it.
                Console.WriteLine($"Shared with {a[1]}: {shared} ({(await completed.Task.WaitAsync(TimeSpan.FromSeconds(10))).FailureCause})");
            }),
            ["viewers"] = ("<tree-id>", "the viewers of a cloud tree", 1, async a =>
            {
                var doc = Cloud.Documents.GetDocument(a[0]);
                var count = await doc.GetInvitedGuestsCount(TimeSpan.Zero);
                Console.WriteLine($"Invited guests: {count}");
                // The sharing info is only fetched when the guest count is above zero. With zero,
                // the loop runs over an empty list.
                foreach (var viewer in count == 0 ? new List<ViewerDocumentSharing>() : (await doc.GetDocumentSharingInfoAsync(TimeSpan.Zero)).Viewers)
                    Console.WriteLine($"{viewer.Email}  {viewer.Status}  accepted: {viewer.Accepted}");
            }),
            ["unshare"] = ("<tree-id> <email>", "stop sharing a cloud tree with a viewer", 2, async a =>
            {
                var doc = Cloud.Documents.GetDocument(a[0]);
                // The tree's name from its model is passed with the viewer's email.
                await doc.StopSharing(a[1], (await doc.GetModel()).DocName);
                Console.WriteLine($"Stopped sharing with {a[1]}");
            }),
            ["notes"] = ("<file.ftm>", "the sticky notes of a linked tree, local and in the cloud", 1, a => WithTree(a[0], async tree =>
            {
                using var sync = FileSync(tree);
                // Cast to the concrete StickyNoteSyncService to call GetPersonStickyNotes; the
                // cast throws InvalidCastException if the service is of another type.
                var notes = (StickyNoteSyncService)sync.StickyNoteSyncService;
                await notes.StartSyncingAsync();
                await Task.Delay(3000); // pulled at start; local changes are pushed every 2 s
                await notes.StopSyncingAsync();
                foreach (var note in tree.DatabaseManager.NextDB.DbStickyNoteManager.GetNotes())
                    Console.WriteLine($"local: person {note.PersonID} ({note.PersonName}), {note.CreatorAlias}: {note.Text}");
                // One cloud query per distinct person. Notes on persons 1, 1 and none give the ids
                // 1 and 0, because a missing PersonID maps to 0.
                foreach (var personId in tree.DatabaseManager.NextDB.DbStickyNoteManager.GetNotes().Select(n => n.PersonID ?? 0).Distinct())
                {
                    // A null answer is printed together with the subscription state instead of a
                    // note count.
                    var cloudNotes = await notes.GetPersonStickyNotes(personId);
                    Console.WriteLine(cloudNotes == null ? $"cloud: person {personId}: no answer (subscription expired: {Cloud.IsSubscriptionExpired})"
                        : $"cloud: person {personId}: {cloudNotes.Count} notes: {string.Join(" | ", cloudNotes.Select(n => n.message))}");
                }
            })),
            ["gallery"] = ("list | upload <file> | download <media-id> <dir> | delete <media-id> | album <title> <media-id> | albums | to-tap",
                "the album gallery: media, an album's nodes, albums, albums as .tap files", 1, Gallery),
            ["weather"] = ("<file.ftm> <person-id>", "historical weather stories for a person's facts", 2, a => WithTree(a[0], async tree =>
            {
                // Built with a connection manager that always reports online, the console message
                // box service, and two nulls.
                var weather = new FtmHistoricalWeatherService(Cloud, new Online(), new MessageBoxService(), null, null);
                // long.Parse runs inside the filter for each fact. A bad id therefore throws on
                // the first fact, and a tree with no facts never parses it and prints nothing.
                var facts = tree.DatabaseManager.NextDB.DbFactManager.GetFacts().Where(f => f.PersonID == long.Parse(a[1])).ToList();
                foreach (var answer in await weather.GetHistoricalWeather(facts))
                    Console.WriteLine($"fact {(int)answer.FactId}: {answer.Status} {answer.HistoricalWeather}");
                Console.WriteLine($"Subscription expired: {Cloud.IsSubscriptionExpired}");
            })),
            ["watch"] = ("[seconds] [tree-id]", "print the cloud notifications for a while", 0, async a =>
            {
                // All handlers are attached before any subscription or wait, so they print only
                // during the delay below. Cloud is disposed when the command returns.
                var reporter = Cloud.CloudStateReporter;
                reporter.ConnectedToServer += (s, e) => Console.WriteLine("connected to the notification server");
                reporter.DisconnectedFromServer += (s, e) => Console.WriteLine("disconnected from the notification server");
                reporter.SubscriptionChanged += (s, canceled) => Console.WriteLine($"subscription changed (canceled: {canceled})");
                reporter.ProfileChanged += (s, deleted) => Console.WriteLine($"profile changed (deleted: {deleted})");
                reporter.UserChanged += (s, e) => Console.WriteLine("user changed");
                reporter.StickyNoteChanged += (s, e) => Console.WriteLine($"sticky notes {(e.deleted ? "deleted" : "changed")}: {string.Join(", ", e.notes)}");
                reporter.DocumentSharingInfoUpdated += (s, e) => Console.WriteLine("tree updated or its sharing changed");
                Cloud.DocumentsChanged += (s, e) => Console.WriteLine($"tree {e.documentId} {e.operation}");
                Cloud.InMaintenanceChanged += (s, on) => Console.WriteLine($"maintenance: {on} {Cloud.MaintenanceDescription}");
                Cloud.LogoutedByCloud += (s, e) => Console.WriteLine("signed out by the cloud");
                // The document subscription needs the second argument, so a tree id requires the
                // seconds first, e.g. "watch 30 abc".
                if (a.Length > 1)
                    await reporter.UpdateSubscribeOnDocumentDataAsync(a[1]);
                Console.WriteLine($"Listening (online: {reporter.IsOnline}) for {Opt(a, 0, "60")} s...");
                // int.Parse throws on a non-numeric first argument; with no arguments the wait is
                // 60 s.
                await Task.Delay(TimeSpan.FromSeconds(int.Parse(Opt(a, 0, "60"))));
            }),
        };

        /// <summary>
        /// Handles an optional --cloud prefix, prints usage for a bad command, points the clients
        /// at the cloud, creates the service, signs in from saved settings, then runs the one
        /// command. Exit codes: 0 on success, 1 on error or when not signed in, 2 for usage.
        /// </summary>
        public static async Task<int> Main(string[] args)
        {
            if (args.Length > 1 && args[0] == "--cloud")
            {
                Environment.SetEnvironmentVariable("SYNC_JALTALOR_CLOUD", args[1]);
                args = args.Skip(2).ToArray();
            }
            // Runs before the service is created, so this early return has nothing to dispose.
            if (args.Length == 0 || !Commands.TryGetValue(args[0], out var command) || args.Length - 1 < command.min)
            {
                Console.WriteLine("usage: Example [--cloud http://127.0.0.1:5080/] <command> [arguments]");
                foreach (var (name, c) in Commands)
                    Console.WriteLine($"  {name} {c.args}\n      {c.what}");
                return 2;
            }

            // The host's part: the clients and the notification address point at the cloud stand-in.
            var cloud = new Uri((Environment.GetEnvironmentVariable("SYNC_JALTALOR_CLOUD") ?? "http://127.0.0.1:5080/").TrimEnd('/') + "/");
            Sync.JALTALOR.SSO.Client.HttpConfiguration.Default.BasePath = cloud + "sso/";
            Sync.JALTALOR.FTMCloud.Client.HttpConfiguration.Default.BasePath = cloud + "api/";
            Sync.JALTALOR.AlbumWalkGallery.Client.HttpConfiguration.Default.BasePath = cloud + "gallery/";
            Sync.JALTALOR.FTMWeather.Client.HttpConfiguration.Default.BasePath = cloud + "weather/";
            Settings.Default.CloudWssPath = "ws://" + cloud.Authority + "/mqtt";
            // Set before any engine call; Report later replaces it with its own recording service.
            ExceptionToUserMessageAdapter.DefaultMessageBoxService = new MessageBoxService();

            // Created after the base paths and notification address are set above.
            Cloud = new FtmCloudSyncService(null);
            try
            {
                // Signs in from what the host's settings kept, if it can. The commands in the list
                // below may run even when this leaves the user signed out.
                await Cloud.TryLoginWithSavedCredentials();
                if (!Cloud.IsLoggedIn && !new[] { "register", "login", "forgot-password", "verify-email", "new-tree", "edit" }.Contains(args[0]))
                {
                    Console.WriteLine("Not signed in: run login first.");
                    return 1;
                }
                // The command name is dropped, so each job sees its own arguments from index 0.
                await command.run(args.Skip(1).ToArray());
                return 0;
            }
            catch (Exception ex)
            {
                // Any exception from sign-in or the command is reported and gives exit code 1.
                Report(ex);
                return 1;
            }
            finally
            {
                // Runs on every path after creation, including the "not signed in" return.
                Cloud.Dispose();
            }
        }

        /// <summary>
        /// The minimum count of 1 guarantees only the subcommand. A missing later argument throws
        /// IndexOutOfRangeException, which Main reports.
        /// </summary>
        static async Task Gallery(string[] a)
        {
            var gallery = Cloud.AlbumWalkGallery;
            switch (a[0])
            {
                case "list":
                    foreach (var media in await gallery.GetMediaObjects())
                        Console.WriteLine($"{media.Id}  {media.FileName}  uploaded: {media.IsUploaded}");
                    break;
                case "upload":
                    // The media id is generated here and printed, so it can later be given to
                    // download or delete.
                    var mediaId = Guid.NewGuid().ToString();
                    // The file stream is disposed once the upload completes.
                    using (var file = File.OpenRead(a[1]))
                        await gallery.UploadAlbumWalkMediaAsync(file, mediaId, Path.GetFileName(a[1]), 0, null, caption: Path.GetFileNameWithoutExtension(a[1]));
                    Console.WriteLine($"Uploaded {a[1]} as media {mediaId}");
                    break;
                case "download":
                    Directory.CreateDirectory(a[2]);
                    // Asks for one item (media id, folder, true). The folder listing printed
                    // afterwards shows whatever the folder holds, including earlier files.
                    var (aborted, cantDownload) = await gallery.DownloadMedia(new[] { (a[1], a[2], true) }, null, 0, default);
                    Console.WriteLine($"Downloaded into {a[2]}: {string.Join(", ", Directory.GetFiles(a[2]).Select(Path.GetFileName))} (aborted: {aborted}, can't download: {cantDownload})");
                    break;
                case "delete":
                    await gallery.DeleteAlbumWalkMediaAsync(a[1]);
                    Console.WriteLine($"Deleted media {a[1]}");
                    break;
                case "album":
                    // An album with one story showing the media, as the album walk app makes its nodes.
                    NodeObject Node(NodeObject.ObjectTypeEnum type, Dictionary<string, string> properties, List<string> mediaIds, params NodeObject[] children) =>
                        new NodeObject(clientId: Guid.NewGuid().ToString(), objectType: type, customProperties: properties, mediaIds: mediaIds, children: children.ToList());
                    // The story names the album title, points its primary-media property at the
                    // media id, and lists that id.
                    var story = Node(NodeObject.ObjectTypeEnum.APVStory, new() { ["name"] = a[1], ["syncableMediaPrefixPrimaryMedia"] = a[2] }, new() { a[2] });
                    var album = Node(NodeObject.ObjectTypeEnum.APVAlbum, new() { ["albumTitle"] = a[1] }, new(), story);
                    // The gallery reads the user's one root node: the album joins its albums and the root is sent again
                    // with the server ids of its nodes (the gallery replaces it); a new root only when there is none.
                    var root = (await gallery.GetListOfNodesAsync())?.FirstOrDefault(n => n.ObjectType == NodeObject.ObjectTypeEnum.RootNode)
                        ?? Node(NodeObject.ObjectTypeEnum.RootNode, new(), new());
                    // The album container is the root child of type APVContainer whose
                    // containedType is "APVAlbum". Missing properties or children count as not
                    // found.
                    var albums = root.Children?.FirstOrDefault(n => n.ObjectType == NodeObject.ObjectTypeEnum.APVContainer && n.CustomProperties?.GetValueOrDefault("containedType") == "APVAlbum");
                    // On an empty gallery this builds root → container → album → story. A second
                    // album is appended to the same container.
                    if (albums == null)
                        (root.Children ??= new()).Add(albums = Node(NodeObject.ObjectTypeEnum.APVContainer, new() { ["containedType"] = "APVAlbum" }, new()));
                    (albums.Children ??= new()).Add(album);
                    // The whole root is sent, not just the new album.
                    await gallery.CreateNodesAsync(root);
                    Console.WriteLine($"Album {a[1]} made; nodes now: {(await gallery.GetListOfNodesAsync())?.Count}");
                    break;
                case "albums":
                    // A null album list is treated as empty.
                    foreach (var each in await gallery.GetAlbums() ?? new List<FTM.Shared.AlbumWalk.Interfaces.IAWTapAlbum>())
                        Console.WriteLine($"{each.Id}  {each.Name}  {each.Taps.Count} taps: {string.Join(", ", each.Taps.Select(t => t.TapFile.Name))}");
                    break;
                case "to-tap":
                    // Converts every tap of every album. The callback downloads the requested
                    // media and returns whether the token was cancelled and whether the download
                    // was aborted.
                    foreach (var tap in (await gallery.GetAlbums() ?? new List<FTM.Shared.AlbumWalk.Interfaces.IAWTapAlbum>()).SelectMany(x => x.Taps))
                        Console.WriteLine(await AlbumWalkUtils.CreateTapFileFromAWTapData(tap, async (media, progress, index, token) =>
                        {
                            var (isAborted, _) = await gallery.DownloadMedia(media.Select(m => (m.id, m.downloadDir, false)).ToList(), progress, index, token);
                            return (token.IsCancellationRequested, isAborted);
                        }, null, 0, default));
                    break;
                default:
                    // An unknown subcommand prints usage but returns normally, so the exit code is
                    // 0.
                    Console.WriteLine("usage: gallery " + Commands["gallery"].args);
                    break;
            }
        }

        /// <summary>Opens a local tree as the host does, runs the job on it and closes it.</summary>
        static async Task WithTree(string path, Func<SQLiteStorageProviderNext, Task> job)
        {
            // Opened by full path. The opened file name is stored in the static
            // FtmTreeDataFilePath, which later FileUtils calls may read. The tree is closed in
            // finally whether the job throws or not.
            var tree = new SQLiteStorageProviderNext(Path.GetFullPath(path));
            tree.Open();
            FileUtils.FtmTreeDataFilePath = tree.FileName;
            try { await job(tree); }
            finally { tree.Close(); }
        }

        /// <summary>The sync service of a linked tree, built up in the host's container.</summary>
        static IFileSyncJaltalorCloudService FileSync(SQLiteStorageProviderNext tree)
        {
            // The sync service is made for the tree's database manager, media folder, host
            // settings and its media and sticky-note managers, then built up in Host as the host
            // does.
            var db = tree.DatabaseManager.NextDB;
            var sync = Cloud.GetFileSyncService(tree.DatabaseManager, FileUtils.GetMediaDirectory(tree.FileName), Settings.Default, db.DbMediaFileManager, db.DbStickyNoteManager, false);
            return Host.BuildUp(sync);
        }

        static async Task SyncOnce(IFileSyncJaltalorCloudService sync, SQLiteStorageProviderNext tree)
        {
            // Handlers are attached before ForceSyncNow, so failures and completion raised during
            // the sync are printed; failures go through Report.
            sync.SyncFailed += Report;
            sync.SyncFinished += id => Console.WriteLine($"Sync finished ({id})");
            await sync.ForceSyncNow(true);
            // The journal is read after the sync, so the flags show what is left afterwards.
            var journal = tree.DatabaseManager.GetTreeVaultJournalProvider();
            Console.WriteLine($"Local changes left: {journal.HasChanges}; media uploaded: {journal.IsMediaUploadedToTreeVault}");
        }

        static void PrintTree(SQLiteStorageProviderNext tree)
        {
            var (size, records) = tree.GetTreeSizeInfo();
            var persons = tree.DatabaseManager.NextDB.DbPersonManager;
            // Only ids 1 to 3 are looked up, and missing ones are skipped. A tree with persons 1
            // and 5 lists only person 1.
            var names = Enumerable.Range(1, 3).Select(id => persons.Get(id)).Where(p => p != null).Select(p => $"{p.ID} {p.FullName}");
            Console.WriteLine($"{tree.FileName}: {size} bytes, {records} records; persons {string.Join(", ", names)}; " +
                $"{tree.DatabaseManager.NextDB.DbStickyNoteManager.GetNotes().Count()} sticky notes; media folder {FileUtils.GetMediaDirectory(tree.FileName)}");
        }

        /// <summary>An error the code reports, as the host shows it: the message box, or the exception's own message.</summary>
        static void Report(Exception ex)
        {
            // Installs a recording box service so Process can show its message. If no box was
            // created, the exception's type and message are printed instead. The recorder stays
            // installed as the default afterwards.
            var shown = new Shown();
            ExceptionToUserMessageAdapter.DefaultMessageBoxService = shown;
            ExceptionToUserMessageAdapter.Process(ex);
            if (!shown.Any)
                Console.WriteLine($"{ex.GetType().Name}: {ex.Message}");
        }

        /// <summary>
        /// Returns the argument at i if present: Opt(["5"], 0, "60") gives "5" and Opt([], 0, "60")
        /// gives "60".
        /// </summary>
        static string Opt(string[] a, int i, string otherwise) => a.Length > i ? a[i] : otherwise;

        /// <summary>The host's message boxes, written to the console; remembers whether one was shown.</summary>
        class Shown : IMessageBoxService
        {
            /// <summary>
            /// Set by any dialog creation and never reset.
            /// </summary>
            public bool Any;
            public IMessageBox CreateStandardDialog(string title, string message, string details, MessageBoxService.Image image,
                MessageBoxService.ButtonInfo[] buttons, MessageBoxService.ButtonInfo defaultButton, IntPtr owner)
            {
                Any = true;
                // Passes the call on to a normal MessageBoxService, so the dialog is produced as
                // usual.
                return new MessageBoxService().CreateStandardDialog(title, message, details, image, buttons, defaultButton, owner);
            }
        }

        /// <summary>The host's connection state: this machine is online.</summary>
        class Online : IConnectionManager
        {
            /// <summary>
            /// Always online, whatever the machine's state.
            /// </summary>
            public ConnectionState ConnectionState => ConnectionState.Online;
        }
    }
}
