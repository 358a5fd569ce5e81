using UnityEngine;

/// <summary>
/// メニュー表示クラス
/// </summary>
public class MenuController : Base
{
}
