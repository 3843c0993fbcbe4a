namespace GooglePlayGames.BasicApi
{
    using System;
    using GooglePlayGames.BasicApi.Multiplayer;

    /// <summary>
    /// Delegate used by the IInvitationManager class.
    /// </summary>
	public delegate void InvitationReceivedDelegate (Invitation invitation, bool shouldAutoAccept);
}
