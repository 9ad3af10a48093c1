/*
 * A debug option that draws its name as a GUI button and calls WasClickedDelegate on each click;
 * its boolean value stays false, and drawing is skipped only if that value is null.
 */
using UnityEngine;
using MTools;
		
public class BBDebugButton : BBDebugOption
{
    public BBWasClicked WasClickedDelegate = null;
		private BBDebugButton() : base()
		{
				SetValue(false);
		}
		
		public BBDebugButton(string id, string name) : base()
		{
				// This class's AssignInitialValues never sets mID, so the base SaveValue and
				// LoadValue return at once and a button never reads or writes PlayerPrefs.
				AssignInitialValues(id, name, string.Empty, false, null, false);
		}
		
		public BBDebugButton(string id, string name, string desc) : base()
		{
				AssignInitialValues(id, name, desc, false, null, false);
		}
		
		public BBDebugButton(string id, string name, string desc, BBWasClicked wasClicked) : base()
		{
				WasClickedDelegate = wasClicked;
				AssignInitialValues(id, name, desc, false, null, false);
		}
		
		private void AssignInitialValues(string id, string name, string desc, bool val, BBValueDidChange callback, bool callLoad)
		{
				mName = name;
				mDescription = desc;
				ValueDidChangeDelegate = callback;
				SetValue(val);
				if (callLoad)
						LoadValue();
		}
		
		public override void OnGUI(Rect frm)
		{
				if (Value == null)
						return;
				
				// A custom renderer replaces the button entirely, so WasClickedDelegate is not
				// called in that case.
				if (CustomRenderDelegate != null)
				{
						CustomRenderDelegate(Value, this, frm);
						return;
				}
				
				if (GUI.Button(frm,mName))
				{
          if (WasClickedDelegate != null)
          {
              WasClickedDelegate(this);
          }
				}
		}
}
