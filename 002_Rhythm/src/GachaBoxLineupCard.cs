/*
 * One thumbnail cell of a card lineup. It is filled either from box data, with a remaining-count
 * label, or from step-up data, with the label cleared and its background hidden. Both paths end in
 * InitCardThumbnail.
 */
using UnityEngine;

public class GachaBoxLineupCard : MonoBehaviour {
	
	public CardThumbnail cardThumbnail;
	public UILabel remainText;
	public UISprite remainBG;
	
	private GachaData.BoxLineupData boxLineupData;
	private GachaData.StepupCardData stepCharaSlectData;

	public void Init(int _index, GachaData.BoxLineupData _boxLineupData, CardThumbnailInterface _interface)
	{
		boxLineupData = _boxLineupData;
		if(_boxLineupData != null)
		{
			if(_boxLineupData.now > 0) {
				remainText.text = string.Format("還剩 {0}/{1}", _boxLineupData.now, _boxLineupData.max);
			}else{
				// The [ff0000] prefix is NGUI colour markup, so a sold-out entry (now 0 or less)
				// is drawn in red.
				remainText.text = string.Format("[ff0000]還剩 {0}/{1}", _boxLineupData.now, _boxLineupData.max);
			}
			remainBG.enabled = true;
			
			InitCardThumbnail(_index, _boxLineupData.id, _interface);
		}
	}

	public void Init(int _index, GachaData.StepupCardData _stepCharaSelectData, CardThumbnailInterface _interface)
	{
		stepCharaSlectData = _stepCharaSelectData;
		if(_stepCharaSelectData != null)
		{
			remainText.text = string.Empty;
			remainBG.enabled = false;
			
			InitCardThumbnail(_index, _stepCharaSelectData.id, _interface);
		}
	}
	
	private void InitCardThumbnail(int _index, int _cardMstId, CardThumbnailInterface _interface)
	{
		if(cardThumbnail != null)
		{
			// The card is read from the user's pictorial by master id. The thumbnail is
			// initialised even when it is null, but the name, listener and icons are set only for
			// a found card.
			CardData _carddata = Singleton<UserStatus>.GetInstance().GetCardPictorial(_cardMstId);
			
			cardThumbnail.Init(_index, _carddata, false, true, CardThumbnail.DeckParameterType.LEVEL);
			
			if (_carddata != null)
			{
				cardThumbnail.gameObject.name = _index.ToString();
				cardThumbnail.SetInterface(_interface, null);
				cardThumbnail.SettingIcon(false, _index, false);
			}
		}
	}
}
