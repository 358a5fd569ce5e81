/*
 * Loads the cut-in image of the first card in the player's first deck into the stand texture on
 * Awake.
 */
using UnityEngine;

public class TutorialHomeCardBaseMain : SystemCtrlBase
{
	private void Awake()
	{
		UITexture		cardTex	= this.transform.SafeFind("CharaTexBase/CharaStandTex").GetSafeComponent<UITexture>();
		DeckData.DeckDetail	d_data	= Singleton<UserStatus>.GetInstance().playerDecks[0].cardList[0];
		CardData	cardData		= d_data.cardData;
		new TextureAssetCallBack(ref cardTex, cardData.fileCutin, null);
	}
}
