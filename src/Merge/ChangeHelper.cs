/*
 * Extension methods that read and rewrite the link a journal change carries in its values:
 * HistoryList records keep it in ObjectType and ObjectID, other tables in LinkTableID and LinkID.
 * HasLinkFields tests that the needed keys exist; the getters and SetLinkId depend on it returning
 * true, as they index ValuesData directly and a missing key throws.
 */
using MyFamily.Shared.Interfaces;
using FTM.Data.NextDB;

namespace Sync.JALTALOR.Merge
{
    public static class ChangeHelper
    {
        private const string HistoryListTable = "HistoryList"; 
        private const string PersonTable = "Person";
        private const string PlaceTable = "Place";
        private const string MediaTable = "Media";
        private const string SourceTable = "Source";

        private const string LinkIdField = "LinkID";
        private const string LinkTableIdField = "LinkTableID";
        private const string ObjectTypeField = "ObjectType";
        private const string ObjectIdField = "ObjectID";

        public static bool HasLinkFields(this Change change)
        {
            return change.Record.ValuesData != null
                && ((change.Record.ValuesData.ContainsKey(LinkTableIdField) && change.Record.ValuesData.ContainsKey(LinkIdField))
                || (change.Record.TableName == HistoryListTable && change.Record.ValuesData.ContainsKey(ObjectTypeField) && change.Record.ValuesData.ContainsKey(ObjectIdField)));
        }

        /// <summary>
        /// The stored values must be boxed longs: the (int)(long) cast unboxes first, so an int or
        /// any other type there throws InvalidCastException.
        /// </summary>
        public static int GetLinkTableId(this Change change)
        {
            if (change.Record.TableName == HistoryListTable)
                return GetTableIdByObjectType((int)(long)change.Record.ValuesData[ObjectTypeField]);
            return (int)(long)change.Record.ValuesData[LinkTableIdField];
        }

        public static long GetLinkId(this Change change)
        {
            if (change.Record.TableName == HistoryListTable)
                return (long)change.Record.ValuesData[ObjectIdField];
            return (long)change.Record.ValuesData[LinkIdField];
        }

        /// <summary>
        /// Writes into the record's own ValuesData, so the change is altered in place.
        /// </summary>
        public static void SetLinkId(this Change change, long linkId)
        {
            if (change.Record.TableName == HistoryListTable)
                change.Record.ValuesData[ObjectIdField] = linkId;
            else
                change.Record.ValuesData[LinkIdField] = linkId;
        }

        /// <summary>
        /// Maps a history entry type to the id of its table; any type not listed gives 0.
        /// </summary>
        private static int GetTableIdByObjectType(int objectType)
        {
            switch ((HistoryEntryType)objectType)
            {
                case HistoryEntryType.People:
                    return NextDbUtil.GetTableID(PersonTable);
                case HistoryEntryType.Place:
                    return NextDbUtil.GetTableID(PlaceTable);
                case HistoryEntryType.Media:
                    return NextDbUtil.GetTableID(MediaTable);
                case HistoryEntryType.Source:
                    return NextDbUtil.GetTableID(SourceTable);
                default:
                    return 0;
            }
        }
    }
}
