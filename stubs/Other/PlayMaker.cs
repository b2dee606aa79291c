// Stand-in for PlayMaker (HutongGames): only its actions namespace, which ButtonInvite.cs imports and never uses.
namespace HutongGames.PlayMaker.Actions
{
	public static class NamespaceOnly
	{
	}
}
