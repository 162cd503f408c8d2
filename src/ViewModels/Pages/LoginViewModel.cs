/*
 * Signs a user in with a login, password and tenant, either against the server or, without
 * internet, against the tenant and user rows stored on the device. An online sign-in saves the
 * token and identity in the app settings, sends pending local data, syncs the local tables and
 * stores the user with a salted PBKDF2 hash of the password. The offline path checks the entered
 * password against that hash. Both paths end by switching the resource culture to the user's
 * language and navigating to the dashboard.
 */
using MitaDex.Data.Entities;
using MitaDex.Helpers;
using MitaDex.Resources;
using MitaDex.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using MitaDex.Data.DTOs;
using System.Net.Http;
using System.Security.Cryptography;

namespace MitaDex.ViewModels.Pages
{
    public class LoginViewModel : BaseViewModel
    {
        #region ... Properties
        /// <summary>
        /// Each field starts from the persisted application properties; the indexer throws if the
        /// key is absent, and the cast throws if the value is not a string.
        /// </summary>
        private string login = (string)Application.Current.Properties["username"];
        public string Login
        {
            get { return login; }
            set { SetProperty(ref login, value); }
        }

        private string password = (string)Application.Current.Properties["password"];
        public string Password
        {
            get { return password; }
            set { SetProperty(ref password, value); }
        }

        private string tenant = (string)Application.Current.Properties["tenant"];
        public string Tenant
        {
            get { return tenant; }
            set { SetProperty(ref tenant, value); }
        }

        #endregion

        #region ... Commands
        public Command ForgotPasswordCommand { get; }
        public Command LoginCommand { get; }
        #endregion

        #region ... Constructor
        public LoginViewModel()
        {
            ForgotPasswordCommand = new Command(OnForgotPasswordClicked);
            LoginCommand = new Command(OnLoginClicked);
        }
        #endregion

        #region ... Methods

        public override void OnFirstAppearance()
        {
            
        }

        public override void OnHasAppeared()
        {

        }

        public override void OnHasDisappeared()
        {
        }

        /// <summary>
        /// What is kept for the offline sign-in: a random salt and the PBKDF2 hash of the password
        /// with it, in one base64 string.
        /// </summary>
        private static string HashPassword(string password, byte[] salt = null)
        {
            // Without a given salt, a new random 16-byte one is drawn. The hash is 32 bytes from
            // 100000 SHA-256 iterations, so the stored value is 16 + 32 = 48 bytes, salt first,
            // which base64 makes 64 characters.
            salt ??= RandomNumberGenerator.GetBytes(16);
            return Convert.ToBase64String(salt.Concat(Rfc2898DeriveBytes.Pbkdf2(password, salt, 100000, HashAlgorithmName.SHA256, 32)).ToArray());
        }

        /// <summary>
        /// False for a user who never signed in online here, whose row has no password.
        /// </summary>
        private static bool IsPassword(string stored, string password)
        {
            // Decoding into exactly 48 bytes fails for null, empty or differently sized values, so
            // they never match. Otherwise the first 16 bytes are the salt, the entered password is
            // hashed again with it, and all 48 bytes are compared in constant time.
            var bytes = new byte[48];
            return Convert.TryFromBase64String(stored ?? "", bytes, out int length) && length == 48
                && CryptographicOperations.FixedTimeEquals(Convert.FromBase64String(HashPassword(password, bytes[..16])), bytes);
        }

        private void OnForgotPasswordClicked()
        {
            // The launch is not awaited, and the page opens outside the app.
            Launcher.OpenAsync("https://portal.example/user/send-reset-password");
        }

        private async void OnLoginClicked(object obj)
        {
            // The fields are checked in the order login, password, tenant, and only the first
            // empty one is reported.
            if (string.IsNullOrEmpty(this.Login))
            {
                DialogService.AlertAsync(Translation.LoginEmailEmptyMessage, Translation.Attention, Translation.Ok);
                return;
            }
            else if (string.IsNullOrEmpty(this.Password))
            {
                DialogService.AlertAsync(Translation.LoginPasswordEmptyMessage, Translation.Attention, Translation.Ok);
                return;
            }
            else if (string.IsNullOrEmpty(this.Tenant))
            {
                DialogService.AlertAsync(Translation.LoginTenantEmptyMessage, Translation.Attention, Translation.Ok);
                return;
            }

            // Every return below this point clears IsBusy and hides the loading overlay again.
            this.IsBusy = true;

            DialogService.ShowLoading(Translation.Wait + Translation.Ellipsis);

            // On the offline path only a password match sets Authenticated, so a result left
            // untouched falls through to the shared failure check further down.
            var signInResult = new SignInResultDTO();

            if (await HasInternetAccess())
            {
                var requestParameters = new Dictionary<string, string>
                {
                    {"Login", this.Login },
                    {"Password", this.Password },
                    {"Tenant", this.Tenant },
                };

                signInResult = await ApiHelper.GetAsync<SignInResultDTO>("Security/Authenticate", requestParameters);

                if (signInResult.Authenticated == false)
                {
                    DialogService.AlertAsync(Translation.LoginFailedMessage, Translation.Attention, Translation.Ok);
                    DialogService.HideLoading();
                    this.IsBusy = false;
                    return;
                }

                // The row keeps only the salted hash, never the plain password; the offline path
                // checks against this hash.
                var user = MapperHelper.MapToUser(signInResult.User);
                user.Password = HashPassword(Password);

                //Reset local data when another tenant or user signs in
                if (AppSettingsHelper.TenantId != AppSettingsHelper.TenantIdDefault 
                    && AppSettingsHelper.UserId != AppSettingsHelper.UserIdDefault 
                    && AppSettingsHelper.TenantId != Guid.Parse(signInResult.TenantId) 
                    || AppSettingsHelper.UserId != user.Id)
                {
                    // Dropping and recreating the tables removes all local data before the new
                    // account's data is synced in.
                    await App.Database.DeleteTablesAsync();
                    await App.Database.CreateTablesAsync();
                }

                //Save authentication configs 
                AppSettingsHelper.AuthToken = signInResult.AccessToken;
                // Guid.Parse throws if the server's tenant id is not a valid GUID.
                AppSettingsHelper.TenantId = Guid.Parse(signInResult.TenantId);
                AppSettingsHelper.UserId = user.Id;
                AppSettingsHelper.Username = user.UserName;
                AppSettingsHelper.UserCompanyLocationId = user.CompanyLocationId.ToString();
                AppSettingsHelper.LastSyncDownload = DateTime.MinValue;
                
                //Send Data Saved to Server, before the download overwrites it
                await SyncService.SendDataToServerAsync(false);

                //Sync Local Data to save results
                await SyncService.SyncLocalTablesAsync();

                //Save user database
                if (await App.Database.Users.CountAsync(e => e.Id.Equals(user.Id)) == 0)
                    await App.Database.Users.InsertAsync(user);
                else
                    await App.Database.Users.UpdateAsync(user);

                // Read again further down to set the translation culture.
                AppSettingsHelper.UserLanguage = user.LanguageId;
            }
            else
            {
                // The tenant name must equal the canonical name exactly, since string.Equals here
                // is case-sensitive.
                var tenant = await App.Database.Tenants.GetAsync<Tenant>(e => Tenant.Equals(e.CanonicalName));
                if (tenant == null)
                {
                    DialogService.AlertAsync(Translation.LoginOfflineTenantNotFoundMessage, Translation.Attention, Translation.Ok);
                    DialogService.HideLoading();
                    this.IsBusy = false;
                    return;
                }

                // The login may match either the stored e-mail or the stored user name.
                var user = await App.Database.Users.GetAsync<User>(e => Login.Equals(e.Email) || Login.Equals(e.UserName));
                if (user == null)
                {
                    DialogService.AlertAsync(Translation.LoginOfflineUserNotFoundMessage, Translation.Attention, Translation.Ok);
                    DialogService.HideLoading();
                    this.IsBusy = false;
                    return;
                }

                // A wrong password leaves Authenticated false, and the shared check below then
                // rejects it.
                if (IsPassword(user.Password, Password))
                {
                    signInResult.Authenticated = true;
                    AppSettingsHelper.UserLanguage = user.LanguageId;
                }
            }

            if (signInResult.Authenticated == false)
            {
                DialogService.AlertAsync(Translation.LoginFailedMessage, Translation.Attention, Translation.Ok);
                DialogService.HideLoading();
                this.IsBusy = false;
                return;
            }

            // CreateSpecificCulture turns a neutral name into a specific culture, for example "en"
            // into "en-US". Releasing the cached resources makes later lookups load the strings
            // for the new culture.
            Translation.Culture = System.Globalization.CultureInfo.CreateSpecificCulture(AppSettingsHelper.UserLanguage);
            Translation.ResourceManager.ReleaseAllResources();

            // A route starting with "///" is absolute in Shell, so the dashboard replaces the
            // navigation stack instead of being pushed on top of the login page.
            await Xamarin.Forms.Shell.Current.GoToAsync("///DashboardPage");
            DialogService.HideLoading();
            this.IsBusy = false;
        }

        #endregion
    }
}
