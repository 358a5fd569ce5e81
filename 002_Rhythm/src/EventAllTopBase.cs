/// <summary>
/// Unless the controller is in test login, Awake shows the event-ended background and texture,
/// loading its "event_top_end" asset, once the event is no longer enabled.
/// </summary>
public class EventAllTopBase : SystemCtrlBase
{
	private void Awake()
	{
		if (this.Controller<EventAllTopController>().isTestLogin)
		{
			return;
		}

		// イベント終了テクスチャを表示する
		if (EventDataAccessor.Common.isEventEnable == false)
		{
			this.transform.SafeFind("EventEndTex").gameObject.SetActive(true);
			UITexture texture = this.transform.SafeFind("EventEndTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref texture, "event_top_end", null);
			this.transform.SafeFind("EventEndBg").gameObject.SetActive(true);
		}
	}
}
