// Stand-in for the site's sign-in service: a membership provider whose members are listed in its
// Web.config entry, users="name:password:key:yyyy-MM-dd;...", with int ProviderUserKeys (as the forum
// needs) and creation dates. Only what the site calls is implemented.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.Security;

namespace SignIn
{
    public class ConfigMembershipProvider : MembershipProvider
    {
        private readonly List<string[]> Users = new List<string[]>();

        public override void Initialize(string name, NameValueCollection config)
        {
            foreach (string user in config["users"].Split(';'))
                Users.Add(user.Trim().Split(':'));
            config.Remove("users");
            base.Initialize(name, config);
        }

        public override bool ValidateUser(string username, string password)
        {
            return Users.Exists(u => u[0] == username && u[1] == password);
        }

        /// <summary>
        /// Both GetUser overloads ignore userIsOnline and record no last-activity time, whereas
        /// under the MembershipProvider contract true updates the user's last-activity date.
        /// </summary>
        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            return ToMembershipUser(Users.Find(u => u[0] == username));
        }

        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
        {
            return ToMembershipUser(Users.Find(u => u[2] == Convert.ToString(providerUserKey)));
        }

        private MembershipUser ToMembershipUser(string[] u)
        {
            if (u == null)
                return null;
            DateTime created = DateTime.Parse(u[3]);
            return new MembershipUser(Name, u[0], int.Parse(u[2]), null, null, null, true, false, created, created, created, created, DateTime.MinValue);
        }

        // Not used by the site.
        public override string ApplicationName { get; set; }
        public override bool EnablePasswordReset { get { throw new NotSupportedException(); } }
        public override bool EnablePasswordRetrieval { get { throw new NotSupportedException(); } }
        public override int MaxInvalidPasswordAttempts { get { throw new NotSupportedException(); } }
        public override int MinRequiredNonAlphanumericCharacters { get { throw new NotSupportedException(); } }
        public override int MinRequiredPasswordLength { get { throw new NotSupportedException(); } }
        public override int PasswordAttemptWindow { get { throw new NotSupportedException(); } }
        public override MembershipPasswordFormat PasswordFormat { get { throw new NotSupportedException(); } }
        public override string PasswordStrengthRegularExpression { get { throw new NotSupportedException(); } }
        public override bool RequiresQuestionAndAnswer { get { throw new NotSupportedException(); } }
        public override bool RequiresUniqueEmail { get { throw new NotSupportedException(); } }
        public override bool ChangePassword(string username, string oldPassword, string newPassword) { throw new NotSupportedException(); }
        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) { throw new NotSupportedException(); }
        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status) { throw new NotSupportedException(); }
        public override bool DeleteUser(string username, bool deleteAllRelatedData) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override int GetNumberOfUsersOnline() { throw new NotSupportedException(); }
        public override string GetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override string GetUserNameByEmail(string email) { throw new NotSupportedException(); }
        public override string ResetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override bool UnlockUser(string userName) { throw new NotSupportedException(); }
        public override void UpdateUser(MembershipUser user) { throw new NotSupportedException(); }
    }
}
