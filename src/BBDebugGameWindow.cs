/*
 * Game debug window that adds nothing to the base, so it registers no options of its own.
 */
using UnityEngine;
using MTools;

public class BBDebugGameWindow : BBDebugBaseWindow
{
		public BBDebugGameWindow ()
		{
		}
}
