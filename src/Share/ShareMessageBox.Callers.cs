using System.Collections.Generic;
using Share;

public partial class ShareMessageBox
{
    /// <summary>the messages the server sent</summary>
    public List<MessageData> messagelist { set { Messages = value; } }
}
