using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sync.JALTALOR.SSO.Model
{ 
    /// <summary>
    /// A new account: the user's e-mail as username, the password twice, his names, birthday
    /// (yyyy-MM-dd), the device he signs up from, where he lives, his language and the client id.
    /// </summary>
    [DataContract]
    public class SignupRequest :  IEquatable<SignupRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SignupRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected SignupRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="SignupRequest" /> class.
        /// </summary>
        /// <param name="username">username.</param>
        /// <param name="password">password.</param>
        /// <param name="passwordReenter">passwordReenter.</param>
        /// <param name="firstName">firstName.</param>
        /// <param name="lastName">lastName.</param>
        /// <param name="birthday">birthday.</param>
        /// <param name="deviceDescription">deviceDescription.</param>
        /// <param name="deviceUid">deviceUid.</param>
        /// <param name="residenceCountry">residenceCountry.</param>
        /// <param name="otherCountry">otherCountry.</param>
        /// <param name="residenceState">residenceState.</param>
        /// <param name="language">language.</param>
        /// <param name="clientId">clientId.</param>
        public SignupRequest(string username = default(string), string password = default(string), string passwordReenter = default(string), string firstName = default(string), string lastName = default(string), string birthday = default(string), string deviceDescription = default(string), string deviceUid = default(string), string residenceCountry = default(string), string otherCountry = default(string), string residenceState = default(string), string language = default(string), string clientId = default(string))
        {
            this.Username = username;
            this.Password = password;
            this.PasswordReenter = passwordReenter;
            this.FirstName = firstName;
            this.LastName = lastName;
            this.Birthday = birthday;
            this.DeviceDescription = deviceDescription;
            this.DeviceUid = deviceUid;
            this.ResidenceCountry = residenceCountry;
            this.OtherCountry = otherCountry;
            this.ResidenceState = residenceState;
            this.Language = language;
            this.ClientId = clientId;
        }
        
        /// <summary>
        /// Gets or Sets Username
        /// </summary>
        [DataMember(Name="username", EmitDefaultValue=false)]
        public string Username { get; set; }
        
        /// <summary>
        /// Gets or Sets Password
        /// </summary>
        [DataMember(Name="password", EmitDefaultValue=false)]
        public string Password { get; set; }
        
        /// <summary>
        /// Gets or Sets PasswordReenter
        /// </summary>
        [DataMember(Name="passwordReenter", EmitDefaultValue=false)]
        public string PasswordReenter { get; set; }
        
        /// <summary>
        /// Gets or Sets FirstName
        /// </summary>
        [DataMember(Name="firstName", EmitDefaultValue=false)]
        public string FirstName { get; set; }
        
        /// <summary>
        /// Gets or Sets LastName
        /// </summary>
        [DataMember(Name="lastName", EmitDefaultValue=false)]
        public string LastName { get; set; }
        
        /// <summary>
        /// Gets or Sets Birthday
        /// </summary>
        [DataMember(Name="birthday", EmitDefaultValue=false)]
        public string Birthday { get; set; }
        
        /// <summary>
        /// Gets or Sets DeviceDescription
        /// </summary>
        [DataMember(Name="deviceDescription", EmitDefaultValue=false)]
        public string DeviceDescription { get; set; }
        
        /// <summary>
        /// Gets or Sets DeviceUid
        /// </summary>
        [DataMember(Name="deviceUid", EmitDefaultValue=false)]
        public string DeviceUid { get; set; }
        
        /// <summary>
        /// Gets or Sets ResidenceCountry
        /// </summary>
        [DataMember(Name="residenceCountry", EmitDefaultValue=false)]
        public string ResidenceCountry { get; set; }
        
        /// <summary>
        /// Gets or Sets OtherCountry
        /// </summary>
        [DataMember(Name="otherCountry", EmitDefaultValue=false)]
        public string OtherCountry { get; set; }
        
        /// <summary>
        /// Gets or Sets ResidenceState
        /// </summary>
        [DataMember(Name="residenceState", EmitDefaultValue=false)]
        public string ResidenceState { get; set; }
        
        /// <summary>
        /// Gets or Sets Language
        /// </summary>
        [DataMember(Name="language", EmitDefaultValue=false)]
        public string Language { get; set; }
        
        /// <summary>
        /// Gets or Sets ClientId
        /// </summary>
        [DataMember(Name="clientId", EmitDefaultValue=false)]
        public string ClientId { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SignupRequest {\n");
            sb.Append("  Username: ").Append(Username).Append("\n");
            sb.Append("  Password: ").Append(Password).Append("\n");
            sb.Append("  PasswordReenter: ").Append(PasswordReenter).Append("\n");
            sb.Append("  FirstName: ").Append(FirstName).Append("\n");
            sb.Append("  LastName: ").Append(LastName).Append("\n");
            sb.Append("  Birthday: ").Append(Birthday).Append("\n");
            sb.Append("  DeviceDescription: ").Append(DeviceDescription).Append("\n");
            sb.Append("  DeviceUid: ").Append(DeviceUid).Append("\n");
            sb.Append("  ResidenceCountry: ").Append(ResidenceCountry).Append("\n");
            sb.Append("  OtherCountry: ").Append(OtherCountry).Append("\n");
            sb.Append("  ResidenceState: ").Append(ResidenceState).Append("\n");
            sb.Append("  Language: ").Append(Language).Append("\n");
            sb.Append("  ClientId: ").Append(ClientId).Append("\n");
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
            return this.Equals(input as SignupRequest);
        }

        /// <summary>
        /// Returns true if SignupRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of SignupRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SignupRequest input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Username == input.Username ||
                    (this.Username != null &&
                    this.Username.Equals(input.Username))
                ) && 
                (
                    this.Password == input.Password ||
                    (this.Password != null &&
                    this.Password.Equals(input.Password))
                ) && 
                (
                    this.PasswordReenter == input.PasswordReenter ||
                    (this.PasswordReenter != null &&
                    this.PasswordReenter.Equals(input.PasswordReenter))
                ) && 
                (
                    this.FirstName == input.FirstName ||
                    (this.FirstName != null &&
                    this.FirstName.Equals(input.FirstName))
                ) && 
                (
                    this.LastName == input.LastName ||
                    (this.LastName != null &&
                    this.LastName.Equals(input.LastName))
                ) && 
                (
                    this.Birthday == input.Birthday ||
                    (this.Birthday != null &&
                    this.Birthday.Equals(input.Birthday))
                ) && 
                (
                    this.DeviceDescription == input.DeviceDescription ||
                    (this.DeviceDescription != null &&
                    this.DeviceDescription.Equals(input.DeviceDescription))
                ) && 
                (
                    this.DeviceUid == input.DeviceUid ||
                    (this.DeviceUid != null &&
                    this.DeviceUid.Equals(input.DeviceUid))
                ) && 
                (
                    this.ResidenceCountry == input.ResidenceCountry ||
                    (this.ResidenceCountry != null &&
                    this.ResidenceCountry.Equals(input.ResidenceCountry))
                ) && 
                (
                    this.OtherCountry == input.OtherCountry ||
                    (this.OtherCountry != null &&
                    this.OtherCountry.Equals(input.OtherCountry))
                ) && 
                (
                    this.ResidenceState == input.ResidenceState ||
                    (this.ResidenceState != null &&
                    this.ResidenceState.Equals(input.ResidenceState))
                ) && 
                (
                    this.Language == input.Language ||
                    (this.Language != null &&
                    this.Language.Equals(input.Language))
                ) && 
                (
                    this.ClientId == input.ClientId ||
                    (this.ClientId != null &&
                    this.ClientId.Equals(input.ClientId))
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
                if (this.Username != null)
                    hashCode = hashCode * 59 + this.Username.GetHashCode();
                if (this.Password != null)
                    hashCode = hashCode * 59 + this.Password.GetHashCode();
                if (this.PasswordReenter != null)
                    hashCode = hashCode * 59 + this.PasswordReenter.GetHashCode();
                if (this.FirstName != null)
                    hashCode = hashCode * 59 + this.FirstName.GetHashCode();
                if (this.LastName != null)
                    hashCode = hashCode * 59 + this.LastName.GetHashCode();
                if (this.Birthday != null)
                    hashCode = hashCode * 59 + this.Birthday.GetHashCode();
                if (this.DeviceDescription != null)
                    hashCode = hashCode * 59 + this.DeviceDescription.GetHashCode();
                if (this.DeviceUid != null)
                    hashCode = hashCode * 59 + this.DeviceUid.GetHashCode();
                if (this.ResidenceCountry != null)
                    hashCode = hashCode * 59 + this.ResidenceCountry.GetHashCode();
                if (this.OtherCountry != null)
                    hashCode = hashCode * 59 + this.OtherCountry.GetHashCode();
                if (this.ResidenceState != null)
                    hashCode = hashCode * 59 + this.ResidenceState.GetHashCode();
                if (this.Language != null)
                    hashCode = hashCode * 59 + this.Language.GetHashCode();
                if (this.ClientId != null)
                    hashCode = hashCode * 59 + this.ClientId.GetHashCode();
                return hashCode;
            }
        }

    }

}
