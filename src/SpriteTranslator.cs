/*
 * Turns action placeholders such as <Jump> into sprite tags for the keyboard or the controller,
 * whichever input device was used most recently.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteTranslator {
	Dictionary<string, string> KeyboardMappings;
	Dictionary<string, string> ControllerMappings;

	public SpriteTranslator () {
		// Both tables hold the same six keys, and Add throws if a key is added twice.
		KeyboardMappings = new Dictionary<string, string> ();
		ControllerMappings = new Dictionary<string, string> ();

		KeyboardMappings.Add ("<Move>", "<sprite=1><sprite=2><sprite=3><sprite=4>");
		KeyboardMappings.Add ("<Look>", "<sprite=0>");
		KeyboardMappings.Add ("<Jump>", "<sprite=7>");
		KeyboardMappings.Add ("<Dive>", "<sprite=8>");
		KeyboardMappings.Add ("<Pause>", "<sprite=9>");
		KeyboardMappings.Add ("<Interact>", "<sprite=5>");

		ControllerMappings.Add ("<Move>", "<sprite=11>");
		ControllerMappings.Add ("<Look>", "<sprite=10>");
		ControllerMappings.Add ("<Jump>", "<sprite=13>");
		ControllerMappings.Add ("<Dive>", "<sprite=16>");
		ControllerMappings.Add ("<Pause>", "<sprite=18>");
		ControllerMappings.Add ("<Interact>", "<sprite=12>");
	}

	public string Translate (string buttonType) {
		// Only the controller uses the controller table; every other device uses the keyboard
		// table.
		if (InputController.controlsManager.RecentDevice.Equals (ControlsManager.InputDevice.controller)) {
			if (!ControllerMappings.ContainsKey (buttonType)) {
				// Unknown placeholders, including ones without angle brackets such as Jump, return
				// an empty string.
				return string.Empty;
			}
			return ControllerMappings [buttonType];
		} else {
			if (!KeyboardMappings.ContainsKey (buttonType)) {
				return string.Empty;
			}
			return KeyboardMappings [buttonType];
		}
	}
}
