/*
 * Models one document record as exchanged as JSON, and adds extension methods that re-express its
 * creation and modification times against a time supplied by the caller. Both date helpers call
 * GetServerTimeToSpecificTimeDeltaMilliseconds, which measures the response's ServerDate against
 * the supplied time through FTM.Shared.Utils.DetectDifferenceTime, flips the sign and returns
 * milliseconds that are then added to CreateDate or ModifyDate. The model class has a protected
 * constructor used by Json.NET and a public constructor that rejects null for five reference
 * arguments. It also provides value equality across all eighteen properties, with a matching
 * field-by-field hash code.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sync.JALTALOR.FTMCloud.Model;
using FTM.Shared;

namespace Sync.JALTALOR.FTMCloud.Model
{ 
    /// <summary>
    /// Every method here reads properties of doc without checking it, so calling one on a null
    /// reference throws NullReferenceException inside the method rather than at the call site.
    /// </summary>
    public static class DocumentGetResponseExtensions
    {
        /// <summary>
        /// 根据服务器时间得到相对于客户端时间的创建时间
        /// </summary>
        public static DateTime GetCreateDateRelativeToClientTime(this DocumentGetResponse doc, DateTime utcTime)
        {
            // The offset is recomputed from ServerDate on every call, so later changes to
            // ServerDate or to the supplied time change the result.
            var timeOffset = doc.GetServerTimeToSpecificTimeDeltaMilliseconds(utcTime);
            // AddMilliseconds keeps CreateDate's Kind and throws ArgumentOutOfRangeException if
            // the shifted value falls outside the DateTime range, for example when CreateDate is
            // left at its default of DateTime.MinValue and the offset is negative.
            return doc.CreateDate.AddMilliseconds(timeOffset);
        }
        
        /// <summary>
        /// 根据服务器时间得到相对于客户端时间的修改时间
        /// </summary>
        public static DateTime GetModifyDateRelativeToClientTime(this DocumentGetResponse doc, DateTime utcTime)
        {
            // Same offset as in the creation-date helper, so the gap between the two results
            // always equals ModifyDate minus CreateDate.
            var timeOffset = doc.GetServerTimeToSpecificTimeDeltaMilliseconds(utcTime);
            // Example: with an offset of 3000, a ModifyDate of 10:00:00.000 comes back as
            // 10:00:03.000.
            return doc.ModifyDate.AddMilliseconds(timeOffset);
        }

        /// <summary>
        /// 服务器时间与特定时间的差值，以毫秒为单位
        /// </summary>
        public static double GetServerTimeToSpecificTimeDeltaMilliseconds(this DocumentGetResponse doc, DateTime utcTime)
        {
            // The argument order fixes the sign of the raw difference, and the negation on the
            // next line depends on it, so swapping the arguments would also require dropping the
            // minus sign.
            var timeOffset = FTM.Shared.Utils.DetectDifferenceTime(doc.ServerDate, utcTime); //服务器时间 - 指定时间
            // Worked example: if DetectDifferenceTime returns 5000, this returns -5000, and both
            // date helpers move their timestamp 5 seconds earlier.
            return -timeOffset; //指定时间 - 服务器时间 = -(服务器时间 - 指定时间)
        }
    }

    /// <summary>
    /// Property names in JSON come from each DataMember Name rather than from the C# property
    /// names.
    /// </summary>
    [DataContract]
    public class DocumentGetResponse :  IEquatable<DocumentGetResponse>
    {
        /// <summary>
        /// Gets or Sets HomePersonSex
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum HomePersonSexEnum
        {
            
            /// <summary>
            /// Enum U for value: U
            /// </summary>
            [EnumMember(Value = "U")]
            U = 1,
            
            /// <summary>
            /// Enum M for value: M
            /// </summary>
            [EnumMember(Value = "M")]
            M = 2,
            
            /// <summary>
            /// Enum F for value: F
            /// </summary>
            [EnumMember(Value = "F")]
            F = 3
        }

        /// <summary>
        /// Gets or Sets HomePersonSex
        /// </summary>
        [DataMember(Name="HomePersonSex", EmitDefaultValue=true)]
        public HomePersonSexEnum HomePersonSex { get; set; }
        /// <summary>
        /// Json.NET constructs through this parameterless constructor when deserializing, so the
        /// null checks in the public constructor do not run and a JSON body that lacks SyncId,
        /// DocName or the other required members leaves those properties null.
        /// </summary>
        [JsonConstructorAttribute]
        protected DocumentGetResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentGetResponse" /> class.
        /// </summary>
        /// <param name="syncId">. (required).</param>
        /// <param name="docName">. (required).</param>
        /// <param name="ancestryTreeId">. (required).</param>
        /// <param name="databaseAlreadyUploaded">. (required).</param>
        /// <param name="personsCount">. (required).</param>
        /// <param name="mediaCount">. (required).</param>
        /// <param name="homePerson">. (required).</param>
        /// <param name="homePersonSex">. (required).</param>
        /// <param name="homePersonPicture">. (required).</param>
        /// <param name="lastHistory">. (required).</param>
        /// <param name="isModified">. (required).</param>
        /// <param name="createDate">. (required).</param>
        /// <param name="modifyDate">. (required).</param>
        /// <param name="serverDate">. (required).</param>
        /// <param name="dBSize">. (required).</param>
        /// <param name="mediaSize">. (required).</param>
        public DocumentGetResponse(string syncId = default(string), string docName = default(string), long ancestryTreeId = default(long), bool databaseAlreadyUploaded = default(bool), int personsCount = default(int), int mediaCount = default(int), string homePerson = default(string), HomePersonSexEnum homePersonSex = default(HomePersonSexEnum), string homePersonPicture = default(string), string lastFileLocationURI = default(string), string lastMachine = default(string), List<DocumentGetResponseLastHistory> lastHistory = default(List<DocumentGetResponseLastHistory>), bool isModified = default(bool), DateTime createDate = default(DateTime), DateTime modifyDate = default(DateTime), DateTime serverDate = default(DateTime), int dBSize = default(int), int mediaSize = default(int))
        {
            // to ensure "syncId" is required (not null)
            if (syncId == null)
            {
                // The checks run in parameter order and stop at the first failure, so if both
                // syncId and docName are null the message names only syncId and no later property
                // is assigned.
                throw new System.IO.InvalidDataException("syncId is a required property for DocumentGetResponse and cannot be null");
            }
            else
            {
                // An empty string passes the check, because only null is rejected.
                this.SyncId = syncId;
            }
            // to ensure "docName" is required (not null)
            if (docName == null)
            {
                // Second required check; it is reached only after syncId has been accepted.
                throw new System.IO.InvalidDataException("docName is a required property for DocumentGetResponse and cannot be null");
            }
            else
            {
                // An empty document name is accepted here as well, because only null is rejected.
                this.DocName = docName;
            }
            // Value-type arguments are copied without validation, so an omitted tree id or count
            // is simply 0, and negative counts are kept as they are.
            this.AncestryTreeId = ancestryTreeId;
            this.DatabaseAlreadyUploaded = databaseAlreadyUploaded;
            this.PersonsCount = personsCount;
            this.MediaCount = mediaCount;
            // to ensure "homePerson" is required (not null)
            if (homePerson == null)
            {
                // Third required check; thrown as InvalidDataException like the others rather than
                // as ArgumentNullException.
                throw new System.IO.InvalidDataException("homePerson is a required property for DocumentGetResponse and cannot be null");
            }
            else
            {
                // The value is stored as it is, and an empty string is accepted.
                this.HomePerson = homePerson;
            }
            // The default for this parameter is (HomePersonSexEnum)0, which is none of the named
            // members U, M or F, so a caller that omits it stores a value outside the declared
            // names.
            this.HomePersonSex = homePersonSex;
            // to ensure "homePersonPicture" is required (not null)
            if (homePersonPicture == null)
            {
                // Fourth required check; the picture string is not otherwise interpreted.
                throw new System.IO.InvalidDataException("homePersonPicture is a required property for DocumentGetResponse and cannot be null");
            }
            else
            {
                // The string is stored without validation, and an empty string is accepted.
                this.HomePersonPicture = homePersonPicture;
            }
            // to ensure "lastHistory" is required (not null)
            if (lastHistory == null)
            {
                // Only a null list is rejected; an empty list is accepted and later compares equal
                // to any other empty list in Equals.
                throw new System.IO.InvalidDataException("lastHistory is a required property for DocumentGetResponse and cannot be null");
            }
            else
            {
                // The caller's list instance is stored, so changes the caller makes to that list
                // afterwards are visible through LastHistory.
                this.LastHistory = lastHistory;
            }
            // Booleans and dates are copied without checks; omitted dates stay at
            // DateTime.MinValue.
            this.IsModified = isModified;
            this.CreateDate = createDate;
            this.ModifyDate = modifyDate;
            // ServerDate feeds the offset used by the extension methods above, so a default
            // ServerDate makes that offset reflect DateTime.MinValue.
            this.ServerDate = serverDate;
            // Sizes are int, so values above int.MaxValue cannot be represented here.
            this.DBSize = dBSize;
            this.MediaSize = mediaSize;
            // These two optional strings are assigned last and may be null; because their
            // DataMember has EmitDefaultValue=false, Json.NET leaves them out of ToJson output
            // when they are null.
            this.LastFileLocationURI = lastFileLocationURI;
            this.LastMachine = lastMachine;
        }
        
        /// <summary>
        /// Gets or Sets SyncId
        /// </summary>
        [DataMember(Name="SyncId", EmitDefaultValue=true)]
        public string SyncId { get; set; }

        /// <summary>
        /// Gets or Sets DocName
        /// </summary>
        [DataMember(Name="DocName", EmitDefaultValue=true)]
        public string DocName { get; set; }

        /// <summary>
        /// Gets or Sets AncestryTreeId
        /// </summary>
        [DataMember(Name="AncestryTreeId", EmitDefaultValue=true)]
        public long AncestryTreeId { get; set; }

        /// <summary>
        /// Gets or Sets DatabaseAlreadyUploaded
        /// </summary>
        [DataMember(Name="DatabaseAlreadyUploaded", EmitDefaultValue=true)]
        public bool DatabaseAlreadyUploaded { get; set; }

        /// <summary>
        /// Gets or Sets PersonsCount
        /// </summary>
        [DataMember(Name="PersonsCount", EmitDefaultValue=true)]
        public int PersonsCount { get; set; }

        /// <summary>
        /// Gets or Sets MediaCount
        /// </summary>
        [DataMember(Name="MediaCount", EmitDefaultValue=true)]
        public int MediaCount { get; set; }

        /// <summary>
        /// Gets or Sets HomePerson
        /// </summary>
        [DataMember(Name="HomePerson", EmitDefaultValue=true)]
        public string HomePerson { get; set; }

        /// <summary>
        /// Gets or Sets HomePersonPicture
        /// </summary>
        [DataMember(Name="HomePersonPicture", EmitDefaultValue=true)]
        public string HomePersonPicture { get; set; }

        /// <summary>
        /// Gets or Sets LastFileLocationURI
        /// </summary>
        [DataMember(Name="LastFileLocationURI", EmitDefaultValue=false)]
        public string LastFileLocationURI { get; set; }

        /// <summary>
        /// Gets or Sets LastMachine
        /// </summary>
        [DataMember(Name="LastMachine", EmitDefaultValue=false)]
        public string LastMachine { get; set; }

        /// <summary>
        /// Gets or Sets LastHistory
        /// </summary>
        [DataMember(Name="LastHistory", EmitDefaultValue=true)]
        public List<DocumentGetResponseLastHistory> LastHistory { get; set; }

        /// <summary>
        /// Gets or Sets IsModified
        /// </summary>
        [DataMember(Name="IsModified", EmitDefaultValue=true)]
        public bool IsModified { get; set; }

        /// <summary>
        /// Gets or Sets CreateDate
        /// </summary>
        [DataMember(Name="CreateDate", EmitDefaultValue=true)]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Gets or Sets ModifyDate
        /// </summary>
        [DataMember(Name="ModifyDate", EmitDefaultValue=true)]
        public DateTime ModifyDate { get; set; }

        /// <summary>
        /// Gets or Sets ServerDate
        /// </summary>
        [DataMember(Name="ServerDate", EmitDefaultValue=true)]
        public DateTime ServerDate { get; set; }

        /// <summary>
        /// Gets or Sets DBSize
        /// </summary>
        [DataMember(Name="DBSize", EmitDefaultValue=true)]
        public int DBSize { get; set; }

        /// <summary>
        /// Gets or Sets MediaSize
        /// </summary>
        [DataMember(Name="MediaSize", EmitDefaultValue=true)]
        public int MediaSize { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Appending a null string adds nothing, so a null property prints as an empty value
            // after its label.
            StringBuilder sb = new StringBuilder();
            sb.Append("class DocumentGetResponse {\n");
            sb.Append("  SyncId: ").Append(SyncId).Append("\n");
            sb.Append("  DocName: ").Append(DocName).Append("\n");
            sb.Append("  AncestryTreeId: ").Append(AncestryTreeId).Append("\n");
            sb.Append("  DatabaseAlreadyUploaded: ").Append(DatabaseAlreadyUploaded).Append("\n");
            sb.Append("  PersonsCount: ").Append(PersonsCount).Append("\n");
            sb.Append("  MediaCount: ").Append(MediaCount).Append("\n");
            sb.Append("  HomePerson: ").Append(HomePerson).Append("\n");
            // The enum prints by its member name, or by its number when the value is not one of U,
            // M or F.
            sb.Append("  HomePersonSex: ").Append(HomePersonSex).Append("\n");
            sb.Append("  HomePersonPicture: ").Append(HomePersonPicture).Append("\n");
            sb.Append("  LastFileLocationURI: ").Append(LastFileLocationURI).Append("\n");
            sb.Append("  LastMachine: ").Append(LastMachine).Append("\n");
            // List<T>.ToString returns the type name, so this line shows the list's type and not
            // its entries.
            sb.Append("  LastHistory: ").Append(LastHistory).Append("\n");
            sb.Append("  IsModified: ").Append(IsModified).Append("\n");
            // DateTime values are formatted with the current culture, so this text varies between
            // machines and is not meant to be parsed back.
            sb.Append("  CreateDate: ").Append(CreateDate).Append("\n");
            sb.Append("  ModifyDate: ").Append(ModifyDate).Append("\n");
            sb.Append("  ServerDate: ").Append(ServerDate).Append("\n");
            sb.Append("  DBSize: ").Append(DBSize).Append("\n");
            sb.Append("  MediaSize: ").Append(MediaSize).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Output is indented and uses the DataMember names; HomePersonSex is written through
            // StringEnumConverter as its EnumMember text.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The as-cast yields null for a null argument or for any object that is not a
            // DocumentGetResponse, and the typed overload then returns false.
            return this.Equals(input as DocumentGetResponse);
        }

        /// <summary>
        /// Returns true if DocumentGetResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of DocumentGetResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(DocumentGetResponse input)
        {
            // A null argument is never equal; a non-null instance compared with itself reaches the
            // field checks and returns true.
            if (input == null)
                return false;

            // Each clause accepts either == equality, which for strings compares contents and is
            // true when both are null, or a non-null value whose Equals matches. The whole
            // expression short-circuits at the first property that differs.
            return 
                (
                    this.SyncId == input.SyncId ||
                    (this.SyncId != null &&
                    this.SyncId.Equals(input.SyncId))
                ) && 
                (
                    this.DocName == input.DocName ||
                    (this.DocName != null &&
                    this.DocName.Equals(input.DocName))
                ) && 
                (
                    this.AncestryTreeId == input.AncestryTreeId ||
                    (this.AncestryTreeId != null &&
                    this.AncestryTreeId.Equals(input.AncestryTreeId))
                ) && 
                (
                    this.DatabaseAlreadyUploaded == input.DatabaseAlreadyUploaded ||
                    (this.DatabaseAlreadyUploaded != null &&
                    this.DatabaseAlreadyUploaded.Equals(input.DatabaseAlreadyUploaded))
                ) && 
                (
                    this.PersonsCount == input.PersonsCount ||
                    (this.PersonsCount != null &&
                    this.PersonsCount.Equals(input.PersonsCount))
                ) && 
                (
                    this.MediaCount == input.MediaCount ||
                    (this.MediaCount != null &&
                    this.MediaCount.Equals(input.MediaCount))
                ) && 
                (
                    this.HomePerson == input.HomePerson ||
                    (this.HomePerson != null &&
                    this.HomePerson.Equals(input.HomePerson))
                ) && 
                (
                    this.HomePersonSex == input.HomePersonSex ||
                    (this.HomePersonSex != null &&
                    this.HomePersonSex.Equals(input.HomePersonSex))
                ) && 
                (
                    this.HomePersonPicture == input.HomePersonPicture ||
                    (this.HomePersonPicture != null &&
                    this.HomePersonPicture.Equals(input.HomePersonPicture))
                ) && 
                (
                    this.LastFileLocationURI == input.LastFileLocationURI ||
                    (this.LastFileLocationURI != null &&
                    this.LastFileLocationURI.Equals(input.LastFileLocationURI))
                ) && 
                (
                    this.LastMachine == input.LastMachine ||
                    (this.LastMachine != null &&
                    this.LastMachine.Equals(input.LastMachine))
                ) && 
                (
                    this.LastHistory == input.LastHistory ||
                    this.LastHistory != null &&
                    input.LastHistory != null &&
                    this.LastHistory.SequenceEqual(input.LastHistory)
                ) && 
                (
                    this.IsModified == input.IsModified ||
                    (this.IsModified != null &&
                    this.IsModified.Equals(input.IsModified))
                ) && 
                (
                    this.CreateDate == input.CreateDate ||
                    (this.CreateDate != null &&
                    this.CreateDate.Equals(input.CreateDate))
                ) && 
                (
                    this.ModifyDate == input.ModifyDate ||
                    (this.ModifyDate != null &&
                    this.ModifyDate.Equals(input.ModifyDate))
                ) && 
                (
                    this.ServerDate == input.ServerDate ||
                    (this.ServerDate != null &&
                    this.ServerDate.Equals(input.ServerDate))
                ) && 
                (
                    this.DBSize == input.DBSize ||
                    (this.DBSize != null &&
                    this.DBSize.Equals(input.DBSize))
                ) && 
                (
                    this.MediaSize == input.MediaSize ||
                    (this.MediaSize != null &&
                    this.MediaSize.Equals(input.MediaSize))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Multiplication can exceed int range after a few fields; unchecked makes it wrap
            // instead of throwing OverflowException even if the project enables checked
            // arithmetic.
            unchecked // Overflow is fine, just wrap
            {
                // The hash starts at 41, and each included field multiplies the running value by
                // 59 before adding that field's hash. Example: after SyncId the value is 41 * 59 +
                // h = 2419 + h, where h is the hash of SyncId, so field order affects the result.
                int hashCode = 41;
                // Null strings are skipped rather than hashed, which avoids calling GetHashCode on
                // null; a null SyncId therefore contributes no step at all.
                if (this.SyncId != null)
                    hashCode = hashCode * 59 + this.SyncId.GetHashCode();
                if (this.DocName != null)
                    hashCode = hashCode * 59 + this.DocName.GetHashCode();
                if (this.AncestryTreeId != null)
                    hashCode = hashCode * 59 + this.AncestryTreeId.GetHashCode();
                if (this.DatabaseAlreadyUploaded != null)
                    hashCode = hashCode * 59 + this.DatabaseAlreadyUploaded.GetHashCode();
                if (this.PersonsCount != null)
                    hashCode = hashCode * 59 + this.PersonsCount.GetHashCode();
                if (this.MediaCount != null)
                    hashCode = hashCode * 59 + this.MediaCount.GetHashCode();
                if (this.HomePerson != null)
                    hashCode = hashCode * 59 + this.HomePerson.GetHashCode();
                // The enum hashes by its underlying integer value.
                if (this.HomePersonSex != null)
                    hashCode = hashCode * 59 + this.HomePersonSex.GetHashCode();
                if (this.HomePersonPicture != null)
                    hashCode = hashCode * 59 + this.HomePersonPicture.GetHashCode();
                if (this.LastFileLocationURI != null)
                    hashCode = hashCode * 59 + this.LastFileLocationURI.GetHashCode();
                if (this.LastMachine != null)
                    hashCode = hashCode * 59 + this.LastMachine.GetHashCode();
                if (this.LastHistory != null)
                    hashCode = hashCode * 59 + this.LastHistory.GetHashCode();
                if (this.IsModified != null)
                    hashCode = hashCode * 59 + this.IsModified.GetHashCode();
                if (this.CreateDate != null)
                    hashCode = hashCode * 59 + this.CreateDate.GetHashCode();
                if (this.ModifyDate != null)
                    hashCode = hashCode * 59 + this.ModifyDate.GetHashCode();
                if (this.ServerDate != null)
                    hashCode = hashCode * 59 + this.ServerDate.GetHashCode();
                if (this.DBSize != null)
                    hashCode = hashCode * 59 + this.DBSize.GetHashCode();
                if (this.MediaSize != null)
                    hashCode = hashCode * 59 + this.MediaSize.GetHashCode();
                // The result depends on the current property values, so changing a property after
                // the object has been stored in a hash-based collection changes its hash.
                return hashCode;
            }
        }

    }
}
