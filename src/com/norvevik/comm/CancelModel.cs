namespace com.norvevik.comm
{
	/// <summary>
	/// What refusing or failing an update means for the game. NONE is the value before any check
	/// has set one; the check json's cancelMode 1 and 2 give DISABLE_GAME and ENABLE_GAME.
	/// </summary>
	public enum CancelModel {
		NONE,
		/** 不更新就不能进游戏 */
		DISABLE_GAME,
		/** 不更新也可以进游戏 */
		ENABLE_GAME
	}
}
