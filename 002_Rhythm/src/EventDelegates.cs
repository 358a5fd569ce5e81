/*
 * Callback signatures that take the source GameObject, either alone or with one value: a bool,
 * float, Vector2, dragged GameObject, KeyCode or string.
 */
using UnityEngine;

public delegate void VoidDelegate( GameObject go );
public delegate void BoolDelegate( GameObject go, bool state );
public delegate void FloatDelegate( GameObject go, float delta );
public delegate void VectorDelegate( GameObject go, Vector2 delta );
public delegate void ObjectDelegate( GameObject go, GameObject draggedObject );
public delegate void KeyCodeDelegate( GameObject go, KeyCode key );
public delegate void StringDelegate( GameObject go, string text );
