/*
 * Holds one process-wide list of friend IDs, reached through the Singleton base's Instance.
 */
using System.Collections.Generic;

public class ChatViewIgnoreInstance:Singleton<ChatViewIgnoreInstance>
{
    public ChatViewIgnoreInstance()
    {

    }
    public List<string> ignoreFriendsID = new List<string>();
}
