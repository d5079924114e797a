// Stand-in for the application's server: a request it answers with an error code instead of a result.
using System;

namespace PlanServer
{
    /// <summary>
    /// Thrown by a route to answer with a status other than "0"; the client reports 3001 to 3999 as unauthorised.
    /// </summary>
    public class Refusal : Exception
    {
        public const int BadField = 1001;
        public const int AccountExists = 1002;
        public const int WrongPassword = 1003;
        public const int WrongAuthCode = 1004;
        public const int NotSignedIn = 3001;
        public const int NotFound = 4004;
        public const int NotAvailable = 5001;

        public Refusal(int status, string error) : base(error)
        {
            Status = status;
        }

        public int Status { get; }
    }
}
