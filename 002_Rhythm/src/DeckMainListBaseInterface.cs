/*
 * Callbacks from a deck list for rename, position change, and the auto, main-select and reset
 * casting buttons.
 */
using UnityEngine;

public interface DeckMainListBaseInterface {

	/// <summary>
	/// リネームボタンを押した時に、デッキフレームからのコールバック
	/// </summary>
	/// <param name="cdf">CardDeckFrame</param>
	void onPressOpenDeckRename( CardDeckFrame cdf , string _name );

	void onPressPositionChange();

	void onPressAutoCasting();
	void onPressSelectMainCasting();
	void onPressResetCasting();

}
