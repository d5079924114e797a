// Stand-in for the application's server: one route, whether it needs a signed-in caller, and how it answers.
using System;
using System.Text.Json.Nodes;

namespace PlanServer
{
    /// <summary>
    /// Signed routes are those APIHelper posts with verifyPermissions; Answer gives the reply's msg
    /// (null for the client's Empty model) or throws a Refusal.
    /// </summary>
    public record Route(bool Signed, Func<Call, JsonNode> Answer);
}
