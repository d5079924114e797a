/*
 * Drives the account, configuration and storage helpers against the server fixture that the xUnit
 * collection shares, and checks each callback's status and what the helpers leave in their static
 * state and local storage. Every call answers through a callback, so a test stores the status in a
 * nullable and passes that condition to PlanServerFixture.RunUntil before asserting. The helpers'
 * state is static and shared by all tests, so each test first sets the sign-in it needs with
 * Register, Login or Logout. Handlers are removed in finally blocks so that a failed assertion
 * leaves none attached for later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// The account and server calls as the application makes them: APIHelper through MJAPIHelper and HTTPRequest
    /// over real HTTP to the server stand-in, the answers through UserHelper, ConfigHelper and StorageHelper.
    /// </summary>
    [Collection(PlanServerCollection.Name)]
    public class AccountApiTests
    {
        /// <summary>
        /// Shared with the other tests of the collection; it gives the server's Url and the auth
        /// code the server issued for a phone.
        /// </summary>
        private readonly PlanServerFixture server;

        public AccountApiTests(PlanServerFixture server)
        {
            this.server = server;
        }

        private void Register(string name, string phone, string password)
        {
            // The apply call is awaited but its status is never asserted, so a failed apply only
            // shows up as a failed registration below.
            HTTPStatus? applied = null;
            APIHelper.ApplyAuthCode(phone, 1, (data, status) => applied = status);
            PlanServerFixture.RunUntil(() => applied != null);
            HTTPStatus? registered = null;
            // Uses the code that the fixture recorded for this phone. Registering also signs the
            // user in, which the second test's first assertion relies on.
            UserHelper.Register(name, phone, password, server.AuthCode(phone), status => registered = status);
            PlanServerFixture.RunUntil(() => registered != null);
            Assert.Equal(HTTPStatus.Suc, registered);
        }

        private static HTTPStatus Login(string phone, string password)
        {
            HTTPStatus? result = null;
            UserHelper.Login(phone, password, string.Empty, status => result = status);
            PlanServerFixture.RunUntil(() => result != null);
            return result.Value;
        }

        [Fact]
        public void AfterLoginASignedRequestBringsTheUsersFields()
        {
            Register("Lin", "13800000001", "secret1");
            // Register leaves the user signed in, so signing out here makes the following Login do
            // the sign-in.
            UserHelper.Logout();
            Assert.Equal(AccessLevel.None, UserHelper.AuthLevel);

            Assert.Equal(HTTPStatus.Suc, Login("13800000001", "secret1"));
            Assert.Equal(AccessLevel.General, UserHelper.AuthLevel);
            Assert.False(string.IsNullOrEmpty(UserHelper.OpenId));
            // Kept for the next start, which restores the sign-in from storage.
            Assert.Equal(APIHelper.AccessToken, StorageHelper.Read<AuthInfo>("auth").Token);

            // The account has no paid period: after the fields, UserHelper opens the expired-trial box, which
            // needs the scene's MessageBoxView that this test does not make.
            HTTPStatus? status = null;
            UserHelper.GetUserInfo(result => status = result);
            PlanServerFixture.RunUntil(() => status != null);

            Assert.Equal(HTTPStatus.Suc, status);
            // The fields come back into UserHelper.User and are also written to storage under
            // "user".
            Assert.Equal("Lin", UserHelper.User.Name);
            Assert.Equal("13800000001", UserHelper.User.Phone);
            Assert.Equal("13800000001", StorageHelper.Read<User>("user").Phone);
        }

        [Fact]
        public void AWrongPasswordEndsTheWaitWithTheServersMessageAndSignsOut()
        {
            Register("Wang", "13800000002", "secret2");
            Assert.Equal(AccessLevel.General, UserHelper.AuthLevel);
            var ends = new List<(bool error, string tips)>();
            Action<bool, string> onEnd = (error, tips) => ends.Add((error, tips));
            // Attached only around Login, so the list holds just that call's end-of-wait events.
            HTTPEvents.OnEndWaitingEvent += onEnd;
            try
            {
                Assert.Equal(HTTPStatus.Error, Login("13800000002", "wrong"));
            }
            finally
            {
                HTTPEvents.OnEndWaitingEvent -= onEnd;
            }

            // Exactly one end of waiting, marked as an error and carrying the server's text. The
            // failure also drops the sign-in that Register made, as the next two lines check.
            Assert.Equal(new[] { (true, "The account or password is wrong.") }, ends);
            Assert.Equal(AccessLevel.None, UserHelper.AuthLevel);
            Assert.Null(APIHelper.AccessToken);
        }

        [Fact]
        public void ASignedRequestWithoutSignInIsRefusedAsUnauthorised()
        {
            // Clears any token an earlier test left, so the request goes out unsigned.
            UserHelper.Logout();
            var errors = new List<(int code, string error)>();
            var unauthorised = new List<(int code, string error)>();
            Action<int, string> onError = (code, error) => errors.Add((code, error));
            Action<int, string> onUnAuth = (code, error) => unauthorised.Add((code, error));
            HTTPEvents.OnErrorEvent += onError;
            HTTPEvents.OnUnAuthEvent += onUnAuth;
            // Starts non-null so that the Null assertion proves the callback passed null.
            User user = new User();
            HTTPStatus? status = null;
            try
            {
                APIHelper.GetUserInfo((result, resultStatus) => { user = result; status = resultStatus; });
                PlanServerFixture.RunUntil(() => status != null);
            }
            finally
            {
                HTTPEvents.OnErrorEvent -= onError;
                HTTPEvents.OnUnAuthEvent -= onUnAuth;
            }

            Assert.Equal(HTTPStatus.Error, status);
            Assert.Null(user);
            // The refusal raises the general error event and the unauthorised event once each,
            // with the same code and message.
            Assert.Equal(new[] { (3001, "Please sign in.") }, errors);
            Assert.Equal(new[] { (3001, "Please sign in.") }, unauthorised);
        }

        [Fact]
        public void SyncWebConfigFillsTheConfigThenTheCategoriesAndCities()
        {
            ConfigHelper.SyncWebConfig();
            // SyncDone covers the web config answer. The categories and cities arrive after it, so
            // their flags get a separate wait below.
            PlanServerFixture.RunUntil(() => ConfigHelper.SyncDone);

            Assert.Equal("1", ConfigHelper.WebConfig.Flag);
            Assert.Equal(server.Url, ConfigHelper.WebConfig.PicturePath);
            Assert.Equal("1", StorageHelper.Read<Config>("webconfig").Flag);

            PlanServerFixture.RunUntil(() => ConfigHelper.GetConfigValue("CategoryConfigFlag", string.Empty) == "1"
                && ConfigHelper.GetConfigValue("CityFlag", string.Empty) == "1");
            Assert.Equal(111, ConfigHelper.GetCategoryById(111).Id);
            Assert.Equal("sofa", ConfigHelper.GetAliasBySortId(111));
            Assert.NotEmpty(ConfigHelper.Citys);
        }

        [Fact]
        public void AbortPreviousEndsTheOlderRequestAsAbortedAndTheNewerOneAnswers()
        {
            HTTPStatus? older = null;
            HTTPStatus? newer = null;
            List<City> newerCities = null;
            APIHelper.GetCitys((list, status) => older = status);
            // Called between the two requests: the one issued before it ends with Abort, and the
            // one issued after still succeeds with a list.
            APIHelper.AbortPrevious();
            APIHelper.GetCitys((list, status) => { newerCities = list; newer = status; });
            PlanServerFixture.RunUntil(() => older != null && newer != null);

            Assert.Equal(HTTPStatus.Abort, older);
            Assert.Equal(HTTPStatus.Suc, newer);
            Assert.NotEmpty(newerCities);
        }

        [Fact]
        public void LocalValuesAreKeptEncryptedAndAFileThatCannotBeReadIsDropped()
        {
            ConfigHelper.SetConfigValue("UpdateVersion", "2.0.1");
            // The file is named by Md5Hash.GetMd5Hash of the same key that Read takes, under
            // PersistentDataFilePath.
            string file = MJPath.PersistentDataFilePath + Md5Hash.GetMd5Hash("localconfig");

            // The value must not appear in the raw file, yet Read returns it, so it is kept
            // encrypted on disk.
            Assert.DoesNotContain("2.0.1", File.ReadAllText(file));
            Assert.Contains(StorageHelper.Read<List<KeyValuesNode>>("localconfig"), node => node.Key == "UpdateVersion" && node.Value == "2.0.1");

            // A file that Save did not write makes Read give an empty list and delete the file.
            // With true as the second argument, Read then gives null for the missing file.
            File.WriteAllText(file, "not what Save wrote");
            Assert.Empty(StorageHelper.Read<List<KeyValuesNode>>("localconfig"));
            Assert.False(File.Exists(file));
            Assert.Null(StorageHelper.Read<List<KeyValuesNode>>("localconfig", true));
            // Sets the value back to empty so that other tests do not see it.
            ConfigHelper.SetConfigValue("UpdateVersion", string.Empty);
        }

        [Fact]
        public void APlanFileKeepsItsDesignerAndPasswordThroughSaveBinaryAndReadBinary()
        {
            string path = Path.Combine(MJPath.PersistentDataFilePath, "plan.m3d");
            StorageHelper.SaveBinary(new HousePlanFile { DesignerId = "u1", Password = "door", Info = new HousePlanInfo { Name = "Flat" }, Plan = new HousePlan() }, path);

            // Designer, password, info name and a non-null plan must all survive the binary round
            // trip.
            HousePlanFile read = StorageHelper.ReadBinary<HousePlanFile>(path);

            Assert.Equal("u1", read.DesignerId);
            Assert.Equal("door", read.Password);
            Assert.Equal("Flat", read.Info.Name);
            Assert.NotNull(read.Plan);
        }
    }
}
