/// <summary>
/// One row of the mail list.
/// </summary>
public class NewMailInfo
{
	public int m_iMailSeq;
	public long m_iSendUserAID;
	public string m_szName;
	public string m_szTItle;
	/// <summary>
	/// The mail carries an attachment.
	/// </summary>
	public bool m_bIsItem;
	public bool m_bIsRead;
}
