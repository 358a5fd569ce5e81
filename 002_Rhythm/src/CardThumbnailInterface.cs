/*
 * Press and hold callbacks for a card thumbnail; each returns a bool.
 */
using UnityEngine;

public interface CardThumbnailInterface {

	bool onPressCardThumbnail( int _idx, CardData _data );

	bool onHoldCardThumbnail( int _idx, CardData _data );
}
