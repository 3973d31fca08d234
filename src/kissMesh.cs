/*
 * Declares five enums whose members take default values counting from 0, such as MeshZone running
 * from BL at 0 to TR at 8.
 */
using UnityEngine;

public enum MeshZone { BL, B, BR, L, M, R, TL, T, TR }
public enum RaycastProcess { None, isOverNothing, isOverDifferent, isInputEvent, isMouseMoved, Other }
public enum kissFocusDirections { Two, Four, Eight }
public enum kissGlyphLayerType { Selected, Fill, Outline, Shadow, Other }
public enum kissGlyphType { Char, Tab, NewLine, FullSize }
