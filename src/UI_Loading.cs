/// <summary>
/// The "waiting for the server" overlay: shown before a request, hidden when its reply comes.
/// </summary>
public class UI_Loading : BaseUI
{
}
