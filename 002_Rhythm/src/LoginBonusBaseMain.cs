using UnityEngine;

/// <summary>
/// ログインボーナスダイアログ用スクリプト
/// </summary>
public class LoginBonusBaseMain : MonoBehaviour
{
}
