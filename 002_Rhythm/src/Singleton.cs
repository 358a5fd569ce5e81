/// <summary>
/// シングルトンクラス
/// 汎用的に使用できる
/// </summary>
using System;

public class Singleton< T > where T : class , new()
{
  private static T m_instance;

  #region Public Method

  /// <summary>
  /// インスタンスを取得
  /// </summary>
  /// <returns>インスタンス</returns>
  public static T GetInstance()
  {
    // ReferenceEquals bypasses any == overload on T.
    if( Object.ReferenceEquals( null, m_instance ) )
      m_instance = new T();
    return m_instance;
  }

  public static T Instance { get { return GetInstance(); } }

  /// <summary>
  /// インスタンのを削除
  /// </summary>
  public static void Destroy()
  {
    // The next GetInstance creates a fresh T.
    m_instance = null;
  }

  #endregion

}
