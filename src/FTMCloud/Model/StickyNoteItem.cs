using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// A sticky note as the server keeps it: the note on a person, its author and its state.
    /// </summary>
    [DataContract]
    public class StickyNoteItem : IEquatable<StickyNoteItem>
    {
        /// <summary>
        /// Defines Status
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusEnum
        {
            /// <summary>
            /// Enum Notinformed for value: notinformed
            /// </summary>
            [EnumMember(Value = "notinformed")]
            Notinformed = 1,
            
            /// <summary>
            /// Enum Informed for value: informed
            /// </summary>
            [EnumMember(Value = "informed")]
            Informed = 2,
            
            /// <summary>
            /// Enum Read for value: read
            /// </summary>
            [EnumMember(Value = "read")]
            Read = 3
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StickyNoteItem" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected StickyNoteItem() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="StickyNoteItem" /> class.
        /// </summary>
        /// <param name="id">id.</param>
        /// <param name="personId">personId.</param>
        /// <param name="note">note.</param>
        /// <param name="created">created.</param>
        /// <param name="modified">modified.</param>
        /// <param name="email">email.</param>
        /// <param name="alias">alias.</param>
        /// <param name="authorId">authorId.</param>
        /// <param name="nameSuffix">nameSuffix.</param>
        /// <param name="familyName">familyName.</param>
        /// <param name="givenName">givenName.</param>
        /// <param name="authorPersonId">authorPersonId.</param>
        /// <param name="status">status.</param>
        /// <param name="liked">liked.</param>
        /// <param name="isDeleted">isDeleted.</param>
        /// <param name="isDeletedByAuthor">isDeletedByAuthor.</param>
        public StickyNoteItem(string id = default(string), long? personId = default(long?), string note = default(string), DateTime created = default(DateTime), DateTime modified = default(DateTime), string email = default(string), string alias = default(string), string authorId = default(string), string nameSuffix = default(string), string familyName = default(string), string givenName = default(string), long? authorPersonId = default(long?), StatusEnum? status = default(StatusEnum?), bool? liked = default(bool?), bool? isDeleted = default(bool?), bool? isDeletedByAuthor = default(bool?))
        {
            this.NoteId = id;
            this.PersonId = personId;
            this.Note = note;
            this.Created = created;
            this.Modified = modified;
            this.Email = email;
            this.Alias = alias;
            this.AuthorId = authorId;
            this.NameSuffix = nameSuffix;
            this.FamilyName = familyName;
            this.GivenName = givenName;
            this.AuthorPersonId = authorPersonId;
            this.Status = status;
            this.Liked = liked;
            this.IsDeleted = isDeleted;
            this.IsDeletedByAuthor = isDeletedByAuthor;
        }
        
        /// <summary>
        /// Gets or Sets NoteId
        /// </summary>
        [DataMember(Name="noteId", EmitDefaultValue=false)]
        public string NoteId { get; set; }

        /// <summary>
        /// Gets or Sets PersonId
        /// </summary>
        [DataMember(Name="personId", EmitDefaultValue=false)]
        public long? PersonId { get; set; }

        /// <summary>
        /// Gets or Sets Note
        /// </summary>
        [DataMember(Name="note", EmitDefaultValue=false)]
        public string Note { get; set; }

        /// <summary>
        /// Gets or Sets Created
        /// </summary>
        [DataMember(Name="created", EmitDefaultValue=true)]
        public DateTime Created { get; set; }

        /// <summary>
        /// Gets or Sets Modified
        /// </summary>
        [DataMember(Name="modified", EmitDefaultValue=true)]
        public DateTime Modified { get; set; }

        /// <summary>
        /// Gets or Sets Email
        /// </summary>
        [DataMember(Name="email", EmitDefaultValue=false)]
        public string Email { get; set; }

        /// <summary>
        /// Gets or Sets Alias
        /// </summary>
        [DataMember(Name="alias", EmitDefaultValue=false)]
        public string Alias { get; set; }

        /// <summary>
        /// Gets or Sets AuthorId
        /// </summary>
        [DataMember(Name="authorId", EmitDefaultValue=false)]
        public string AuthorId { get; set; }

        /// <summary>
        /// Gets or Sets NameSuffix
        /// </summary>
        [DataMember(Name="nameSuffix", EmitDefaultValue=false)]
        public string NameSuffix { get; set; }

        /// <summary>
        /// Gets or Sets FamilyName
        /// </summary>
        [DataMember(Name="familyName", EmitDefaultValue=false)]
        public string FamilyName { get; set; }

        /// <summary>
        /// Gets or Sets GivenName
        /// </summary>
        [DataMember(Name="givenName", EmitDefaultValue=false)]
        public string GivenName { get; set; }

        /// <summary>
        /// Gets or Sets AuthorPersonId
        /// </summary>
        [DataMember(Name="authorPersonId", EmitDefaultValue=false)]
        public long? AuthorPersonId { get; set; }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name="status", EmitDefaultValue=false)]
        public StatusEnum? Status { get; set; }

        /// <summary>
        /// Gets or Sets Liked
        /// </summary>
        [DataMember(Name="liked", EmitDefaultValue=false)]
        public bool? Liked { get; set; }

        /// <summary>
        /// Gets or Sets IsDeleted
        /// </summary>
        [DataMember(Name="isDeleted", EmitDefaultValue=false)]
        public bool? IsDeleted { get; set; }

        /// <summary>
        /// Gets or Sets IsDeletedByAuthor
        /// </summary>
        [DataMember(Name="isDeletedByAuthor", EmitDefaultValue=false)]
        public bool? IsDeletedByAuthor { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class StickyNoteItem {\n");
            sb.Append("  NoteId: ").Append(NoteId).Append("\n");
            sb.Append("  PersonId: ").Append(PersonId).Append("\n");
            sb.Append("  Note: ").Append(Note).Append("\n");
            sb.Append("  Created: ").Append(Created).Append("\n");
            sb.Append("  Modified: ").Append(Modified).Append("\n");
            sb.Append("  Email: ").Append(Email).Append("\n");
            sb.Append("  Alias: ").Append(Alias).Append("\n");
            sb.Append("  AuthorId: ").Append(AuthorId).Append("\n");
            sb.Append("  NameSuffix: ").Append(NameSuffix).Append("\n");
            sb.Append("  FamilyName: ").Append(FamilyName).Append("\n");
            sb.Append("  GivenName: ").Append(GivenName).Append("\n");
            sb.Append("  AuthorPersonId: ").Append(AuthorPersonId).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("  Liked: ").Append(Liked).Append("\n");
            sb.Append("  IsDeleted: ").Append(IsDeleted).Append("\n");
            sb.Append("  IsDeletedByAuthor: ").Append(IsDeletedByAuthor).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as StickyNoteItem);
        }

        /// <summary>
        /// Returns true if StickyNoteItem instances are equal
        /// </summary>
        /// <param name="input">Instance of StickyNoteItem to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(StickyNoteItem input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.NoteId == input.NoteId ||
                    (this.NoteId != null &&
                    this.NoteId.Equals(input.NoteId))
                ) && 
                (
                    this.PersonId == input.PersonId ||
                    (this.PersonId != null &&
                    this.PersonId.Equals(input.PersonId))
                ) && 
                (
                    this.Note == input.Note ||
                    (this.Note != null &&
                    this.Note.Equals(input.Note))
                ) && 
                (
                    this.Created == input.Created ||
                    this.Created.Equals(input.Created)
                ) && 
                (
                    this.Modified == input.Modified ||
                    this.Modified.Equals(input.Modified)
                ) && 
                (
                    this.Email == input.Email ||
                    (this.Email != null &&
                    this.Email.Equals(input.Email))
                ) && 
                (
                    this.Alias == input.Alias ||
                    (this.Alias != null &&
                    this.Alias.Equals(input.Alias))
                ) && 
                (
                    this.AuthorId == input.AuthorId ||
                    (this.AuthorId != null &&
                    this.AuthorId.Equals(input.AuthorId))
                ) && 
                (
                    this.NameSuffix == input.NameSuffix ||
                    (this.NameSuffix != null &&
                    this.NameSuffix.Equals(input.NameSuffix))
                ) && 
                (
                    this.FamilyName == input.FamilyName ||
                    (this.FamilyName != null &&
                    this.FamilyName.Equals(input.FamilyName))
                ) && 
                (
                    this.GivenName == input.GivenName ||
                    (this.GivenName != null &&
                    this.GivenName.Equals(input.GivenName))
                ) && 
                (
                    this.AuthorPersonId == input.AuthorPersonId ||
                    (this.AuthorPersonId != null &&
                    this.AuthorPersonId.Equals(input.AuthorPersonId))
                ) && 
                (
                    this.Status == input.Status ||
                    (this.Status != null &&
                    this.Status.Equals(input.Status))
                ) && 
                (
                    this.Liked == input.Liked ||
                    (this.Liked != null &&
                    this.Liked.Equals(input.Liked))
                ) && 
                (
                    this.IsDeleted == input.IsDeleted ||
                    (this.IsDeleted != null &&
                    this.IsDeleted.Equals(input.IsDeleted))
                ) && 
                (
                    this.IsDeletedByAuthor == input.IsDeletedByAuthor ||
                    (this.IsDeletedByAuthor != null &&
                    this.IsDeletedByAuthor.Equals(input.IsDeletedByAuthor))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hashCode = 41;
                if (this.NoteId != null)
                    hashCode = hashCode * 59 + this.NoteId.GetHashCode();
                if (this.PersonId != null)
                    hashCode = hashCode * 59 + this.PersonId.GetHashCode();
                if (this.Note != null)
                    hashCode = hashCode * 59 + this.Note.GetHashCode();
                hashCode = hashCode * 59 + this.Created.GetHashCode();
                hashCode = hashCode * 59 + this.Modified.GetHashCode();
                if (this.Email != null)
                    hashCode = hashCode * 59 + this.Email.GetHashCode();
                if (this.Alias != null)
                    hashCode = hashCode * 59 + this.Alias.GetHashCode();
                if (this.AuthorId != null)
                    hashCode = hashCode * 59 + this.AuthorId.GetHashCode();
                if (this.NameSuffix != null)
                    hashCode = hashCode * 59 + this.NameSuffix.GetHashCode();
                if (this.FamilyName != null)
                    hashCode = hashCode * 59 + this.FamilyName.GetHashCode();
                if (this.GivenName != null)
                    hashCode = hashCode * 59 + this.GivenName.GetHashCode();
                if (this.AuthorPersonId != null)
                    hashCode = hashCode * 59 + this.AuthorPersonId.GetHashCode();
                if (this.Status != null)
                    hashCode = hashCode * 59 + this.Status.GetHashCode();
                if (this.Liked != null)
                    hashCode = hashCode * 59 + this.Liked.GetHashCode();
                if (this.IsDeleted != null)
                    hashCode = hashCode * 59 + this.IsDeleted.GetHashCode();
                if (this.IsDeletedByAuthor != null)
                    hashCode = hashCode * 59 + this.IsDeletedByAuthor.GetHashCode();
                return hashCode;
            }
        }
    }
}
