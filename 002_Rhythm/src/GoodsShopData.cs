/// <summary>
/// Holds one goods shop entry as public fields: id, price, trade count, one asset, type, date
/// strings and image name.
/// </summary>
public class GoodsShopData
{
	public int 				    	  id		; //ID
	public int				      	  price		; //日本円价格
	public int						  tradeNum	; //交易数
	public AssetData.Asset	    	  asset		;
    public int                        type      ; //种类
    public string                     startDate ; //起始时间
    public string                     endDate   ; //截止时间
    public string                     img       ; //分娩图像
}
