/*
 * Holds a list of debug options, lays them out as stacked rows inside an IMGUI window and persists
 * their values through PlayerPrefs. Subclasses fill the list by overriding RegisterDebugOptions,
 * which calls RegisterDebugOption for each entry. The load, save and draw loops each cast entries
 * to BBDebugOption, so only that type or its subclasses can be registered. A host calls
 * LoadOptionValues and OnOpen when showing the window, OnGUI on each GUI pass, and
 * SaveOptionValues before closing.
 */
using UnityEngine;
using MTools;

public class BBDebugBaseWindow
{
		public BBDebugBaseWindow ()
		{
		}
		
		protected MTools.MArray mDebugOptions = new MTools.MArray();
		
		/// <summary>
		/// Insets are read from the screen size once, when the window object is built, and
		/// WindowFrame reuses them afterwards.
		/// </summary>
		protected float mScreenInsetX = Screen.width * 0.1f;
		protected float mScreenInsetY = Screen.height * 0.1f;
		protected Vector2 mScrollPos = new Vector2(0,0);
		
    public virtual void RegisterDebugOption(object o)
    {
      mDebugOptions.addObject(o);
    }
    
		public virtual string Name()
		{
				return string.Empty;
		}
		
		public virtual Rect WindowFrame()
		{
				// Gives a centred frame with a 10% margin on each side: on a 1000x600 screen this
				// is Rect(100, 60, 800, 480).
				return new Rect(mScreenInsetX, mScreenInsetY,(Screen.width - (mScreenInsetX + mScreenInsetX)),(Screen.height - (mScreenInsetY + mScreenInsetY)));
		}
		
		
		public virtual void OnInit()
		{
				
		}
		
		public virtual void RegisterDebugOptions()
		{
				
		}
		
		public void ClearDebugOptions()
		{
				if (mDebugOptions == null)
						return;
				
				mDebugOptions.clear();
		}
		
		public void LoadOptionValues()
		{
				int count = mDebugOptions.count();
				for (int i = 0; i < count; i++)
				{
						BBDebugOption o = (BBDebugOption)mDebugOptions.objectAtIndex(i);
						o.LoadValue();
				}
		}
		
		public void SaveOptionValues()
		{
				int count = mDebugOptions.count();
				for (int i = 0; i < count; i++)
				{
						BBDebugOption o = (BBDebugOption)mDebugOptions.objectAtIndex(i);
						o.SaveValue();
				}
				// PlayerPrefs.Save writes the values set by each option's SaveValue to disk in one
				// step.
				PlayerPrefs.Save();
		}
		
		public virtual void OnOpen()
		{
				
		}
		
		public virtual void OnClose()
		{
				
		}
		
		public virtual void OnUpdate()
		{
				
		}
		
		public virtual void OnGUI(Rect frame)
		{
				float scrollFrameSize = 0f;
				int cnt = mDebugOptions.count();
				for (int i = 0; i < cnt; i++)
				{
						BBDebugOption o= (BBDebugOption)mDebugOptions.objectAtIndex(i);
						scrollFrameSize += o.OptionCellHeight();
				}
				
				// Content is 16 px narrower than the frame, which leaves room for the vertical
				// scrollbar, and 2 px taller than the summed row heights.
				Rect scrollContentFrame = new Rect(0,0,frame.width - 16, scrollFrameSize + 2);
				
				// The bottom tenth of the frame is kept for the Close button, and the scroll area
				// ends 1 px above it.
				float closeButtonHeight = frame.height / 10f;
				
				Rect scrollFrame = new Rect(0,0,frame.width,frame.height - (closeButtonHeight + 1));
				
				float customWidth = 6.0f;
				float customX = 6.0f;
				// Scrolling turns on only when the rows overflow. With a 500 px frame the button
				// is 50 px and the scroll area 449 px, so twelve 40 px rows (480) scroll. Rows
				// then start at x=0 and are trimmed by 12 px instead of starting at x=6 and being
				// trimmed by 6 px.
				if (scrollFrameSize > scrollFrame.height)
				{
						customWidth = customWidth + customX;
						customX = 0.0f;
						mScrollPos = GUI.BeginScrollView(scrollFrame,mScrollPos,scrollContentFrame);
				}
				
				Rect optionCell = new Rect(customX,1,scrollContentFrame.width - customWidth,0);

				for (int i = 0; i < cnt; i++)
				{
						BBDebugOption o= (BBDebugOption)mDebugOptions.objectAtIndex(i);
						optionCell.height = o.OptionCellHeight();
						o.OnGUI(optionCell);
						// Rows are stacked downward from y=1, and each advances by its own
						// OptionCellHeight, matching the total summed above.
						optionCell.y += optionCell.height;
				}

				if (scrollFrameSize > scrollFrame.height)
				{
						// EndScrollView must pair with the BeginScrollView above, so the same
						// condition guards both.
						GUI.EndScrollView();
				}
				
				if (GUI.Button(new Rect(0,frame.height - closeButtonHeight,frame.width,closeButtonHeight),"Close Window"))
				{
						BBDebug.instance().CloseDebugWindow();
				}
				
		}
}
