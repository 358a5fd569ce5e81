/*
 * Eye state phases: first, interval, closing, closed and opening.
 */
using UnityEngine;
using live2d;

namespace live2d {
	namespace framework {
		enum EYE_STATE{
			STATE_FIRST ,
			STATE_INTERVAL ,
			STATE_CLOSING ,
			STATE_CLOSED ,
			STATE_OPENING ,
		}
	}
}
