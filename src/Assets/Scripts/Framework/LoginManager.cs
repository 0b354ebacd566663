/*
 * Declares a callback type that takes a mode and a button number and returns nothing.
 */
using UnityEngine;

public delegate void ButtonCallback(int mode, int button);
