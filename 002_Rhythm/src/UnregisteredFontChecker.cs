/*
 * Keeps text typed into an NGUI input to characters the bitmap font can draw. Awake fills in the
 * input and font from this object or the input's label when left unset. It then installs
 * checkUnregisteredFont as the input's validator, which returns the character to insert or 0 to
 * reject it. The static helpers apply the same glyph test to whole strings and find or strip NGUI
 * markup tags.
 */
using UnityEngine;
using System.Text; // StringBuilder
using Ralnezo;

/// <summary>
/// 未登録文字チェック.
/// </summary>
public class UnregisteredFontChecker : MonoBehaviour
{
	/// <summary>
	/// チェック対象フォーム.
	/// </summary>
	public UIInput m_checkInput;
	/// <summary>
	/// チェック対象フォント.
	/// </summary>
	public UIFont m_checkFont;

	/// <summary>
	/// 改行チェック.
	/// </summary>
	public bool checkLineBreak = false;	// 改行有効
		
	/// <summary>
	/// スペースチェック.
	/// </summary>
	public bool checkSpace = false;		// スペース有効

	/// <summary>
	/// コードチェック.
	/// </summary>
	public bool checkCode = false;	// UTF-8以外を無効
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		if ( m_checkInput == null )
		{
			m_checkInput = GetComponent<UIInput>();
		}
		if ( m_checkInput != null )
		{
			// フォント未登録文字チェック
			m_checkInput.onValidate = checkUnregisteredFont;
			
			if ( m_checkFont == null )
			{
				m_checkFont = m_checkInput.label.bitmapFont;
			}
		}
	}
	//-----------------------------------------
	// 未登録文字チェックイベント関数
	//-----------------------------------------
	public char checkUnregisteredFont( string text, int charIndex, char addedChar )
	{
		// Returning 0 makes the input drop the keystroke. A tab becomes a space unless checkCode
		// is set, then follows the space rule below.
		if ( addedChar == '	' )	// TAB
		{
			if ( checkCode )
			{
				return (char)0;		// 拒否
			}
			addedChar = ' ';
		}
		// Line breaks and spaces skip the glyph lookup, so they pass even when the font has no
		// glyph for them.
		if ( addedChar == '\n' )	// 改行
		{
			if ( checkLineBreak )
			{
				return (char)0;		// 拒否
			}
			return addedChar;
		}
		if ( addedChar == ' ' )
		{
			if ( checkSpace )	// スペース
			{
				return (char)0;		// 拒否
			}
			return addedChar;
		}
		// ASCII quote, backquote, double quote and backslash are swapped for typographic or
		// full-width forms unless checkCode rejects them; the replacement must still have a glyph
		// below.
		if ( addedChar == '\'' )
		{
			if ( checkCode )
			{
				return (char)0;		// 拒否
			}
			addedChar = '’';
		}
		if ( addedChar == '`' )
		{
			if ( checkCode )
			{
				return (char)0;		// 拒否
			}
			addedChar = '‘';
		}
		if ( addedChar == '"' )
		{
			if ( checkCode )
			{
				return (char)0;		// 拒否
			}
			addedChar = '”';
		}
		if ( addedChar == '\\' )
		{
			if ( checkCode )
			{
				return (char)0;		// 拒否
			}
			addedChar = '＼';
		}
		// These two are rejected outright, even if the font has a glyph.
		if ( addedChar == '♥' )
		{
			return (char)0;	// 拒否
		}
		if ( addedChar == '©' )
		{
			return (char)0;	// 拒否
		}
		// Any other character is kept only if the font has a glyph for its code.
		BMGlyph glyph = m_checkFont.bmFont.GetGlyph((int)addedChar);
		if ( glyph != null )
		{
			// フォント一致
			return addedChar;
		}
		return (char)0;	// 拒否
	}
	
	//-----------------------------------------
	// 使用できない文字列を除去する
	//-----------------------------------------
	public static string cutStringUnregisteredFont( string _str, UIFont _font )
	{
		// Drops each character lacking a glyph, with no substitution; unlike the validator,
		// quotes, spaces and line breaks get no special treatment.
		string ret = string.Empty;
		for ( int i = 0; i < _str.Length; i++ )
		{
			char c = _str[i];
			BMGlyph glyph = _font.bmFont.GetGlyph((int)c);
			if ( glyph != null )
			{
				// フォント一致
				ret += c;
			}
		}
		return ret;
	}
	/// <summary>
	/// With _crlf or _space true, line breaks or spaces are removed; otherwise they stay only if
	/// the font has a glyph for them.
	/// </summary>
	public static string cutStringUnregisteredFont( string _str, UIFont _font, bool _crlf, bool _space )
	{
		string ret = string.Empty;
		for ( int i = 0; i < _str.Length; i++ )
		{
			char c = _str[i];
			
			if ( c == '\n' && _crlf ) continue;
			if ( c == ' ' && _space ) continue;
			
			BMGlyph glyph = _font.bmFont.GetGlyph((int)c);
			if ( glyph != null )
			{
				// フォント一致
				ret += c;
			}
		}
		return ret;
	}
	
	
	//-----------------------------------------
	// NGUIの装飾データを除去した文字列を返す
	//-----------------------------------------
	public static string cutStringNGUISymbol( string _str )
	{
		return NGUIText.StripSymbols( _str );
	}
	
	//-----------------------------------------
	// 指定文字に対応したNGUIのシンボルを検索.
	//-----------------------------------------
	public static int getStringNGUISymbol( string _text, out string _word )
	{
		// Returns the index of the first '[' that ParseSymbol accepts as an NGUI tag, with the tag
		// text in _word; -1 and null when none is found or _text is null.
		if ( _text != null )
		{
			int length = _text.Length;
			for ( int i = 0; i < length; ++i )
			{
				char ch = _text[i];
				
				if ( ch == '[' )
				{
					int colorsUsed = 0;
					bool encoding = false;
					bool premultiply = false;
					bool symbolStyle = false;
					bool uniformScale = false;
					// ParseSymbol moves retVal past the tag, so retVal - i is its length; for
					// example, "ab[ff0000]c" gives 2 and "[ff0000]".
					int retVal = i;

					if ( NGUIText.ParseSymbol(_text, ref retVal, null, false, ref colorsUsed, ref encoding, ref premultiply, ref symbolStyle, ref uniformScale) )
					{
						_word = _text.Substring(i, retVal - i);
						return i;
					}
				}
			}
		}
		_word = null;
		return -1;
	}
}
