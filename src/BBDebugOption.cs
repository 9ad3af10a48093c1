/*
 * Boolean debug option that draws as a toggle, optionally with a description line, and stores its
 * value in PlayerPrefs under its ID as 1 or 0. Every public constructor routes through
 * AssignInitialValues, which sets the fields and initial value and, when asked, loads a saved
 * value over it. ValueDidChangeDelegate fires both when a toggle click changes the value and when
 * a saved value is loaded. CustomRenderDelegate, if set, replaces the default drawing.
 */
using UnityEngine;
using MTools;
		
public class BBDebugOption
{
		/// <summary>
		/// SetValue is the only place the type is set, and it always assigns eBool.
		/// </summary>
		protected enum BBDebugType
		{
				eBool,
				eInt,
				eString	
		};
		
		public delegate void BBValueDidChange(MTools.MObject val, BBDebugOption obj);
		public delegate Rect BBCustomRender(MTools.MObject val, BBDebugOption obj, Rect rm);
		public delegate void BBWasClicked(BBDebugOption obj);
		
		public BBValueDidChange ValueDidChangeDelegate = null;
		public BBCustomRender CustomRenderDelegate = null;
		
		protected BBDebugType mType;
		
		protected string mName = string.Empty;
		protected string mDescription = string.Empty;
		protected string mID = string.Empty;
		
		/// <summary>
		/// SetValue replaces this object, while a toggle click edits it in place with
		/// setValueAsBool.
		/// </summary>
		protected MObject Value;
		
		protected BBDebugOption()
		{
				SetValue(false);
		}
		
		public BBDebugOption(string id, string name)
		{
				AssignInitialValues(id, name, string.Empty, false, null, false);
		}
		
		public BBDebugOption(string id, string name, bool val)
		{
				AssignInitialValues(id, name, string.Empty, val, null, false);
		}
		
		public BBDebugOption(string id, string name, string desc, bool val)
		{
				AssignInitialValues(id, name, desc, val, null, false);
		}
		
		public BBDebugOption(string id, string name, string desc, bool val, BBValueDidChange callback)
		{
				AssignInitialValues(id, name, desc, val, callback, false);
		}
		
		public BBDebugOption(string id, bool callLoad, string name)
		{
				AssignInitialValues(id, name, string.Empty, false, null, callLoad);
		}
		
		public BBDebugOption(string id, string name, bool val, bool callLoad)
		{
				AssignInitialValues(id, name, string.Empty, val, null, callLoad);
		}
		
		public BBDebugOption(string id, string name, string desc, bool val, bool callLoad)
		{
				AssignInitialValues(id, name, desc, val, null, callLoad);
		}
		
		public BBDebugOption(string id, string name, string desc, bool val, BBValueDidChange callback, bool callLoad)
		{
				AssignInitialValues(id, name, desc, val, callback, callLoad);
		}
		
		public void SaveValue()
		{
				// Options without an ID are never stored or loaded.
				if (string.IsNullOrEmpty(mID))
						return;
				
				bool v = Value.valueAsBool();
				PlayerPrefs.SetInt(mID, ((v == true) ? 1 : 0));
		}
		
		public void LoadValue()
		{
				if (string.IsNullOrEmpty(mID))
						return;
				// -1 is the default for a missing key, and SaveValue writes only 1 or 0, so -1
				// means nothing was saved and the initial value stays. Any other stored number,
				// such as 5, loads as true.
				int val = PlayerPrefs.GetInt(mID, -1);
				if (val != -1)
				{
						SetValue(((val == 0) ? false : true));
						if (ValueDidChangeDelegate != null)
								ValueDidChangeDelegate(Value, this);
				}
		}
		
		public void setName(string nm)
		{
				mName = nm;
		}
		
		private void AssignInitialValues(string id, string name, string desc, bool val, BBValueDidChange callback, bool callLoad)
		{
				mID = id;
				mName = name;
				mDescription = desc;
				ValueDidChangeDelegate = callback;
				SetValue(val);
				// Loading comes last, so a saved value overrides val, and the change delegate
				// assigned just above is called with it.
				if (callLoad)
						LoadValue();
		}
		
		public virtual float OptionCellHeight()
		{
				// Default row height, used by the window both for the scroll-size sum and for each
				// row's rect.
				return 40;
		}
		
		public void SetValue(bool o)
		{
				Value = new MObject(o);
				mType = BBDebugType.eBool;
		}
		
		public virtual void OnUpdate()
		{
				
		}
		
		public virtual void OnGUI(Rect frm)
		{
				if (Value == null)
						return;
				
				if (CustomRenderDelegate != null)
				{
						CustomRenderDelegate(Value, this, frm);
						return;
				}
				

        
				bool isOn = false;
				if (string.IsNullOrEmpty(mDescription))
				{
						isOn = GUI.Toggle(frm,Value.valueAsBool(),mName);
				}
				else 
				{
						// With a description, the cell is split in half, with the toggle on top
						// and the label below; a 40 px cell gives two 20 px rows.
						float th = frm.height * 0.5f;
						GUI.Label(new Rect(frm.x,frm.y + th,frm.width, th), mDescription);
						isOn = GUI.Toggle(new Rect(frm.x,frm.y,frm.width, th),Value.valueAsBool(),mName);
				}
				
				// The delegate fires only on an actual change, not on every GUI pass.
				if (isOn != Value.valueAsBool())
				{
						Value.setValueAsBool(isOn);
						if (ValueDidChangeDelegate != null)
								ValueDidChangeDelegate(Value, this);
				}
		}
				
		
		
}
