// Stand-in for the host program (WebServiceProxies.TreeVault): the saved cloud sign-in token,
// kept in the host's settings file (FTM.Shared.Settings) so that it outlives the run.
using FTM.Shared;

namespace WebServiceProxies.TreeVault
{
    public class TV_Token
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string TokenType { get; set; }
        /// <summary>The signed-in user (the email).</summary>
        public string UserId { get; set; }
        public string Region { get; set; }
        public string DeviceToken { get; set; }
    }

    public class TV_RegistryTokenDataService
    {
        private const string Prefix = "TV_Token.";

        /// <summary>The saved token, or null when none is saved.</summary>
        public TV_Token LoadToken()
        {
            var settings = Settings.Default;
            if (settings.Get(Prefix + nameof(TV_Token.RefreshToken)) == null && settings.Get(Prefix + nameof(TV_Token.AccessToken)) == null)
                return null;
            return new TV_Token
            {
                AccessToken = settings.Get(Prefix + nameof(TV_Token.AccessToken)),
                RefreshToken = settings.Get(Prefix + nameof(TV_Token.RefreshToken)),
                TokenType = settings.Get(Prefix + nameof(TV_Token.TokenType)),
                UserId = settings.Get(Prefix + nameof(TV_Token.UserId)),
                Region = settings.Get(Prefix + nameof(TV_Token.Region)),
                DeviceToken = settings.Get(Prefix + nameof(TV_Token.DeviceToken)),
            };
        }

        public void SaveToken(TV_Token token)
        {
            Write(token ?? new TV_Token());
        }

        /// <summary>Forgets the saved token.</summary>
        public void Logout()
        {
            Write(new TV_Token());
        }

        private static void Write(TV_Token token)
        {
            var settings = Settings.Default;
            settings.Set(Prefix + nameof(TV_Token.AccessToken), token.AccessToken);
            settings.Set(Prefix + nameof(TV_Token.RefreshToken), token.RefreshToken);
            settings.Set(Prefix + nameof(TV_Token.TokenType), token.TokenType);
            settings.Set(Prefix + nameof(TV_Token.UserId), token.UserId);
            settings.Set(Prefix + nameof(TV_Token.Region), token.Region);
            settings.Set(Prefix + nameof(TV_Token.DeviceToken), token.DeviceToken);
            settings.Save();
        }
    }
}
