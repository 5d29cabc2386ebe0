/*
 * Holds the layout sizes, skin styles, signature results and session flags that the dashboard's
 * WPF views bind to, and raises PropertyChanged so those bindings refresh. SetControlSize turns
 * the window size, the work-area orientation and a small-display flag into heights, font sizes,
 * margins and sub-item grid dimensions. The SelectedMainItemName setter then reworks only the
 * item-dependent margins and the grid from the values that call stored. Style and brush getters
 * look up the current skin in a per-skin resource list, and the Skin setter re-raises their names.
 * VerifyIXRIFENSignatureForAllDLL fills a path-to-result list that VerifyIXRIFENSignature reads,
 * and OpenHelpFile finds and opens a localized help shortcut.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;

namespace Dashboard
{
	/// <summary>
	/// Single shared state object. Layout values are zero until SetControlSize runs, and style
	/// lookups depend on the skin passed to the constructor or set later.
	/// </summary>
	public class DashboardDateContext : INotifyPropertyChanged
	{
		/// <summary>
		/// Resets the session flags, probes the physical display size and registers the per-skin
		/// resource sets. No layout is computed here; every size and margin starts at zero.
		/// </summary>
		public DashboardDateContext(SkinType aSkinType)
		{
			_Skin = aSkinType;
			_DieSoon = false;
			_TopPageLoaded = false;
			hWndTopPage = IntPtr.Zero;
			MiscDLL = null;
			_DisplayAdminSetting = false;
			_DebugMode = false;
			_RestoreDefaultMode = false;

			// Any failure while reading the display size is swallowed and leaves _IsSmallDisplay
			// false, so the layout falls back to the normal-size rules.
			try
			{
				Common.DisplayInfo oDisplayInfo = new Common.DisplayInfo();
				double uDisplayInches = oDisplayInfo.DisplayInches;
				// A reported size of 0.00 is treated as unknown, not as small. Only a known size
				// below the constant switches to the small-display ratios.
				if (uDisplayInches != 0.00 && uDisplayInches < CommonConstant.SMALL_DISPLAY_SIZE)
				{
					_IsSmallDisplay =  true;
				}
			}
			catch(Exception)
			{
			}

			// Style and brush getters scan this list in insertion order and return the first entry
			// whose Skin matches. A skin with no entry here makes every one of those getters
			// return null.
			_AppInfoPerSkin.Add(CommonConstant.APP_INFO_BLUE_SKIN);
			_AppInfoPerSkin.Add(CommonConstant.APP_INFO_GRAY_SKIN);

			// Thickness is a struct. SetControlSize later writes single sides of these fields in
			// place, so any side it never sets stays at this zero. For example,
			// StyleControlLeftMargin only ever gets a Left value.
			_StyleControlLeftMargin = new Thickness(0, 0, 0, 0);
			_StyleControlTopMargin = new Thickness(0, 0, 0, 0);
			_StyleControlBottomMargin = new Thickness(0, 0, 0, 0);
			_StyleControlLeftTopMargin = new Thickness(0, 0, 0, 0);
			_StyleControlLeftTopBottomMargin = new Thickness(0, 0, 0, 0);
			_StyleControlLeftTopBottomRightMargin = new Thickness(0, 0, 0, 0);
			_StyleControlLeftMarginWide = new Thickness(0, 0, 0, 0);
			_StyleControlTopMarginWide = new Thickness(0, 0, 0, 0);
			_StyleControlBottomMarginWide = new Thickness(0, 0, 0, 0);
			_StyleControlLeftTopMarginWide = new Thickness(0, 0, 0, 0);
			_StyleControlLeftTopBottomMarginWide = new Thickness(0, 0, 0, 0);
			_StyleControlLeftMarginNarrow = new Thickness(0, 0, 0, 0);
			_StyleControlTopMarginNarrow = new Thickness(0, 0, 0, 0);
			_StyleControlBottomMarginNarrow = new Thickness(0, 0, 0, 0);
			_StyleControlLeftTopMarginNarrow = new Thickness(0, 0, 0, 0);
			_StyleControlLeftTopBottomMarginNarrow = new Thickness(0, 0, 0, 0);
			_StyleUiContentPadding = new Thickness(0, 0, 0, 0);
			_StyleUiContentMargin = new Thickness(0, 0, 0, 0);
			_StyleExplanationMargin = new Thickness(0, 0, 0, 0);
		}

		#region Size Control

		/// <summary>
		/// The caller must set the public MaxSubItemButtonNum field first. This method copies it
		/// into the private field used by SetControlSize and then recomputes the layout.
		/// </summary>
		public void SetControlSizeForSubItemButtonChanged(double WindowWidth, double WindowHeight, double MinWidth, double MinHeight)
		{
			// A count at or above the constant is ignored completely. The previous count is kept
			// and no resize or notification happens.
			if (MaxSubItemButtonNum < CommonConstant.MAX_SUBITEM_BUTTON_NUM)
			{
				_MaxSubItemButtonNum = MaxSubItemButtonNum;

				SetControlSize(WindowWidth, WindowHeight, MinWidth, MinHeight);
			}
		}

		/// <summary>
		/// Recomputes every layout value and raises PropertyChanged for each one. MinHeight drives
		/// heights, fonts and margins as a fraction of a reference height (1620, 1600 or 1920).
		/// WindowHeight drives the sub-item height and grid height, and WindowWidth only the grid
		/// width. Example, landscape, normal display, MinHeight 810: control height 810*60/1620 =
		/// 30, normal font 21, margin 15, wide 30, narrow 7.5.
		/// </summary>
		public void SetControlSize(double WindowWidth, double WindowHeight, double MinWidth, double MinHeight)
		{
			// Stored so that the SelectedMainItemName setter can redo the grid size later without
			// a window size being passed in.
			_TopPageWindowWidth = WindowWidth;
			_TopPageWindowHeight = WindowHeight;
			// The margin bases are cleared first so each call starts from zero before a branch
			// sets them.
			_WidthMargin = 0;
			_WidthMarginWide = 0;
			_WidthMarginNarrow = 0;
			_HeightMargin = 0;
			_HeightMarginWide = 0;
			_HeightMarginNarrow = 0;

			// Wider than tall counts as landscape. A square work area, or a taller one, takes the
			// portrait branch. rMinWorkArea is captured once at construction.
			if (rMinWorkArea.Width > rMinWorkArea.Height)
			{
				if (_IsSmallDisplay)
				{
					// Fewer buttons give taller sub-items. With WindowHeight 540: count 6 gives
					// 540*77/540 = 77, count 7 gives 540*44/360 = 66, count 8 gives 57.75, count 9
					// gives 51.33, and 10 or more gives 46.2.
					if (_MaxSubItemButtonNum < 7)
					{
						_StyleSubItemHeight = WindowHeight * 77.0 / 540.0;
					}
					else if (_MaxSubItemButtonNum < 8)
					{
						_StyleSubItemHeight = WindowHeight * 44.0 / 360.0;
					}
					else if (_MaxSubItemButtonNum < 9)
					{
						_StyleSubItemHeight = WindowHeight * 77.0 / 720.0;
					}
					else if (_MaxSubItemButtonNum < 10)
					{
						_StyleSubItemHeight = WindowHeight * 77.0 / 810.0 ;
					}
					else
					{
						_StyleSubItemHeight = WindowHeight * 77.0 / 900.0;
					}

					// Small-display landscape scales every control and font 1.25 times the normal
					// landscape values below, for example 75 against 60 for the control height.
					// The battery image and admin border keep the same ratio in both branches.
					_StyleControlHeight = MinHeight * 75.0 / 1620;
					_StyleControlSmallHeight = MinHeight * 55.0 / 1620;
					_StyleCombBoxHeight = MinHeight * 110.0 / 1620;
					_StyleIcomImageHeight = MinHeight * 180.0 / 1620;
					_StyleAdminBorderHeight = MinHeight * 19 / 1620;
					_StyleBatteryImageHeight = MinHeight * 176.0 / 1620;
					_StyleHelpButtonHeight = MinHeight * 85.0 / 1620;
					_StyleTextFontSizeTitle = MinHeight * 70 / 1620;
					_StyleTextFontSizeSubTitle = MinHeight * 60 / 1620;
					_StyleTextFontSizeBig = MinHeight * 75 / 1620;
					_StyleTextFontSizeNormal = MinHeight * 52.5 / 1620;
					_StyleTextFontSizeSmall = MinHeight * 43.75 / 1620;
					_WidthMargin = MinHeight * 37.5 / 1620;
					_WidthMarginWide = MinHeight * 75 / 1620;
					_WidthMarginNarrow = MinHeight * 18.75 / 1620.0;
					// In landscape the height margins mirror the width margins, so top/bottom and
					// left/right spacing are equal.
					_HeightMargin = _WidthMargin;
					_HeightMarginWide = _WidthMarginWide;
					_HeightMarginNarrow = _WidthMarginNarrow;
				}
				else
				{
					// Normal display, landscape: with WindowHeight 756, fewer than 8 buttons gives
					// 756*48/378 = 96, and 10 or more gives 756*80/900 = 67.2.
					if (_MaxSubItemButtonNum < 8)
					{
						_StyleSubItemHeight = WindowHeight * 48.0 / 378.0;
					}
					else if (_MaxSubItemButtonNum < 9)
					{
						_StyleSubItemHeight = WindowHeight * 80.0 / 720.0;
					}
					else if (_MaxSubItemButtonNum < 10)
					{
						_StyleSubItemHeight = WindowHeight * 80.0 / 810.0;
					}
					else
					{
						_StyleSubItemHeight = WindowHeight * 80.0 / 900.0;
					}

					_StyleControlHeight = MinHeight * 60.0 / 1620;
					_StyleControlSmallHeight = MinHeight * 44.0 / 1620;
					_StyleCombBoxHeight = MinHeight * 88.0 / 1620;
					_StyleIcomImageHeight = MinHeight * 144.0 / 1620;
					_StyleAdminBorderHeight = MinHeight * 19 / 1620;
					_StyleBatteryImageHeight = MinHeight * 176.0 / 1620;
					_StyleHelpButtonHeight = MinHeight * 68.0 / 1620;
					_StyleTextFontSizeTitle = MinHeight * 56 / 1620;
					_StyleTextFontSizeSubTitle = MinHeight * 48 / 1620;
					_StyleTextFontSizeBig = MinHeight * 60 / 1620;
					_StyleTextFontSizeNormal = MinHeight * 42 / 1620;
					_StyleTextFontSizeSmall = MinHeight * 35 / 1620;
					_WidthMargin = MinHeight * 30.0 / 1620;
					_WidthMarginWide = MinHeight * 60 / 1620;
					_WidthMarginNarrow = MinHeight * 15.0 / 1620.0;
					_HeightMargin = _WidthMargin;
					_HeightMarginWide = _WidthMarginWide;
					_HeightMarginNarrow = _WidthMarginNarrow;
				}
			}
			else
			{
				// Portrait ignores the button count, so both display sizes use the same sub-item
				// height. Example: WindowHeight 1600 gives 143.5.
				if (_IsSmallDisplay)
				{
					_StyleSubItemHeight = WindowHeight * 143.5 / 1600.0;
					_StyleControlHeight = MinHeight * 43.0 / 1600;
					_StyleControlSmallHeight = MinHeight * 33.0 / 1600;
					_StyleCombBoxHeight = MinHeight * 55 / 1600;
					_StyleIcomImageHeight = MinHeight * 84 / 1600;
					_StyleAdminBorderHeight = MinHeight * 13.75 / 1600;
					_StyleBatteryImageHeight = MinHeight * 206.0 / 1920;
					_StyleHelpButtonHeight = MinHeight * 45.5 / 1600;
					_StyleTextFontSizeTitle = MinHeight * 38.5 / 1600;
					_StyleTextFontSizeSubTitle = MinHeight * 29.5 / 1600;
					_StyleTextFontSizeBig = MinHeight * 39 / 1600;
					_StyleTextFontSizeNormal = MinHeight * 26.5 / 1600;
					_StyleTextFontSizeSmall = MinHeight * 22.5 / 1600;
					// Width margins in portrait are fractions of 43/1920 of MinHeight: half, full
					// and a quarter. With MinHeight 1600 that gives 17.92, 35.83 and 8.96. The
					// small display then sets separate height margins (21.5, 43, 10.75 at
					// MinHeight 1600).
					_WidthMargin = MinHeight * 43.0 / 3840;
					_WidthMarginWide = MinHeight * 43.0 / 1920;
					_WidthMarginNarrow = MinHeight * 43.0 / 7680;
					_HeightMargin = MinHeight * 21.5 / 1600;
					_HeightMarginWide = MinHeight * 43 / 1600;
					_HeightMarginNarrow = MinHeight * 10.75 / 1600;
				}
				else
				{
					_StyleSubItemHeight = WindowHeight * 143.5 / 1600.0;
					// Normal portrait divides by 1920 where the small display divides by 1600, so
					// the same MinHeight gives controls 1600/1920 the size.
					_StyleControlHeight = MinHeight * 43.0 / 1920;
					_StyleControlSmallHeight = MinHeight * 33.0 / 1920;
					_StyleCombBoxHeight = MinHeight * 55 / 1920;
					_StyleIcomImageHeight = MinHeight * 84 / 1920;
					_StyleAdminBorderHeight = MinHeight * 13.75 / 1600;
					_StyleBatteryImageHeight = MinHeight * 206.0 / 1920;
					_StyleHelpButtonHeight = MinHeight * 45.5 / 1920;
					_StyleTextFontSizeTitle = MinHeight * 38.5 / 1920;
					_StyleTextFontSizeSubTitle = MinHeight * 29.5 / 1920;
					_StyleTextFontSizeBig = MinHeight * 39 / 1920;
					_StyleTextFontSizeNormal = MinHeight * 26.5 / 1920;
					_StyleTextFontSizeSmall = MinHeight * 22.5 / 1920.0;
					_WidthMargin = MinHeight * 43.0 / 3840;
					_WidthMarginWide = MinHeight * 43.0 / 1920;
					_WidthMarginNarrow = MinHeight * 43.0 / 7680;
					_HeightMargin = _WidthMargin;
					_HeightMarginWide = _WidthMarginWide;
					_HeightMarginNarrow = _WidthMarginNarrow;
				}
			}

			// Only the Left side is filled on the left-only margins; their other sides stay zero
			// from the constructor.
			_StyleControlLeftMargin.Left = _WidthMargin;
			_StyleControlLeftMarginWide.Left = _WidthMarginWide;
			_StyleControlLeftMarginNarrow.Left = _WidthMarginNarrow;

			// By default the top/bottom control margins are 1.5 times the height margin, and the
			// content padding uses the wide width margin. MiStatus.dll and MiApps.dll, in
			// landscape or on a small display, get 1.0 times and the narrow margin instead.
			// Example: _HeightMargin 15 gives a top of 22.5 normally and 15 for those items.
			double uMarginHeightOffset = 1.5;
			double uMarginWidthOffset = _WidthMarginWide;
			if (rMinWorkArea.Width > rMinWorkArea.Height || _IsSmallDisplay)
			{
				// The item name is only set through SelectedMainItemName. Before that it is null
				// and the defaults stay in force.
				if (_SelectedMainItemName != null)
				{
					if (_SelectedMainItemName == "MiStatus.dll" || _SelectedMainItemName == "MiApps.dll")
					{
						uMarginHeightOffset = 1.0;
						uMarginWidthOffset = _WidthMarginNarrow;
					}
				}
			}

			_StyleControlTopMargin.Top = _HeightMargin * uMarginHeightOffset;
			_StyleControlBottomMargin.Bottom = _HeightMargin * uMarginHeightOffset;
			_StyleControlLeftTopMargin.Left = _WidthMargin;
			_StyleControlLeftTopMargin.Top = _HeightMargin * uMarginHeightOffset;
			_StyleControlLeftTopBottomMargin.Top = _HeightMargin * uMarginHeightOffset;
			_StyleControlLeftTopBottomMargin.Left = _WidthMargin;
			_StyleControlLeftTopBottomMargin.Bottom = _HeightMargin * uMarginHeightOffset;
			_StyleControlLeftTopBottomRightMargin.Top = _HeightMargin * uMarginHeightOffset;
			_StyleControlLeftTopBottomRightMargin.Left = _WidthMargin;
			_StyleControlLeftTopBottomRightMargin.Bottom = _HeightMargin * uMarginHeightOffset;
			_StyleControlLeftTopBottomRightMargin.Right = _WidthMargin;

			_StyleControlTopMarginWide.Top = _HeightMarginWide;
			_StyleControlBottomMarginWide.Bottom = _HeightMarginWide;
			_StyleControlLeftTopMarginWide.Left = _WidthMarginWide;
			_StyleControlLeftTopMarginWide.Top = _HeightMarginWide;
			_StyleControlLeftTopBottomMarginWide.Left = _WidthMarginWide;
			_StyleControlLeftTopBottomMarginWide.Top = _HeightMarginWide;
			_StyleControlLeftTopBottomMarginWide.Bottom = _HeightMarginWide;

			_StyleControlTopMarginNarrow.Top = _HeightMarginNarrow;
			_StyleControlBottomMarginNarrow.Bottom = _HeightMarginNarrow;
			_StyleControlLeftTopMarginNarrow.Left = _WidthMarginNarrow;
			_StyleControlLeftTopMarginNarrow.Top = _HeightMarginNarrow;
			_StyleControlLeftTopBottomMarginNarrow.Top = _HeightMarginNarrow;
			_StyleControlLeftTopBottomMarginNarrow.Left = _WidthMarginNarrow;
			_StyleControlLeftTopBottomMarginNarrow.Bottom = _HeightMarginNarrow;

			// Left and Right of the padding keep the wide margin. Top and Bottom set here are
			// replaced a few lines below by uMarginWidthOffset.
			_StyleUiContentPadding.Left = _WidthMarginWide;
			_StyleUiContentPadding.Top = _HeightMarginWide;
			_StyleUiContentPadding.Bottom = _HeightMarginWide;
			_StyleUiContentPadding.Right = _WidthMarginWide;

			// The explanation text is indented by one control height plus the narrow margin.
			// Example: 30 + 7.5 = 37.5 left and 7.5*2/3 = 5 top.
			_StyleExplanationMargin.Left = _StyleControlHeight + _WidthMarginNarrow;
			_StyleExplanationMargin.Top = _HeightMarginNarrow * 2 / 3;

			// Only the Bottom of StyleUiContentMargin is ever set. Its Left, Right and Top stay
			// zero, so they subtract nothing in the grid formulas below.
			_StyleUiContentMargin.Bottom = uMarginWidthOffset;
			_StyleUiContentPadding.Top = uMarginWidthOffset;
			_StyleUiContentPadding.Bottom = uMarginWidthOffset;

			// The resize frame on both sides and the caption plus top/bottom frame are removed to
			// estimate the client area available to the grid.
			double uResizeMarginW = SystemParameters.ResizeFrameVerticalBorderWidth * 2;
			double uResizeMarginH = SystemParameters.WindowCaptionHeight + SystemParameters.ResizeFrameHorizontalBorderHeight * 2;

			if (rMinWorkArea.Width > rMinWorkArea.Height)
			{
				// In landscape, room is also taken for two side columns, each a sub-item height
				// plus the control height/1.5. Example: width 1440, frames 16, sub-item 96,
				// control 30, padding 30 per side gives 1440-16-(96+20)*2-30-30 = 1132.
				_GridSubItemWidth = WindowWidth - uResizeMarginW - (_StyleSubItemHeight + (_StyleControlHeight / 1.5)) * 2 - _StyleUiContentMargin.Left - StyleUiContentMargin.Right - _StyleUiContentPadding.Left - _StyleUiContentPadding.Right;
				if (_IsSmallDisplay)
				{
					// The grid takes 77/90 (small) or 80/90 (normal) of the client height, less
					// half a control height and the vertical margin and padding.
					_GridSubItemHeight = ((WindowHeight - uResizeMarginH) * 77.0 / 90.0) - (_StyleControlHeight / 2) - _StyleUiContentMargin.Top - _StyleUiContentMargin.Bottom - _StyleUiContentPadding.Top - _StyleUiContentPadding.Bottom;
				}
				else
				{
					_GridSubItemHeight = ((WindowHeight - uResizeMarginH) * 80.0 / 90.0) - (_StyleControlHeight / 2) - _StyleUiContentMargin.Top - _StyleUiContentMargin.Bottom - _StyleUiContentPadding.Top - _StyleUiContentPadding.Bottom;
				}
			}
			else
			{
				// Portrait reserves no sub-item columns, only the control height/1.5 on each side.
				_GridSubItemWidth = WindowWidth - uResizeMarginW - ((_StyleControlHeight / 1.5) * 2) - _StyleUiContentMargin.Left - StyleUiContentMargin.Right - _StyleUiContentPadding.Left - _StyleUiContentPadding.Right;
				if (_IsSmallDisplay)
				{
					// Portrait grid height fractions are 541/640 (small) and 287/320 (normal) of
					// the client height.
					_GridSubItemHeight = ((WindowHeight - uResizeMarginH) * 541.0 / 640) - (_StyleControlHeight / 2) - _StyleUiContentMargin.Top - _StyleUiContentMargin.Bottom - _StyleUiContentPadding.Top - _StyleUiContentPadding.Bottom;
				}
				else
				{
					_GridSubItemHeight = ((WindowHeight - uResizeMarginH) * 287.0 / 320) - (_StyleControlHeight / 2) - _StyleUiContentMargin.Top - _StyleUiContentMargin.Bottom - _StyleUiContentPadding.Top - _StyleUiContentPadding.Bottom;
				}
			}

			// Bindings only pick up the new values through these notifications, so any new
			// computed value needs its own raise here. The names must match the public property
			// names, such as StyleIconImageHeight rather than the field name.
			OnPropertyChanged("TopPageWindowWidth");
			OnPropertyChanged("TopPageWindowHeight");
			OnPropertyChanged("StyleSubItemHeight");
			OnPropertyChanged("StyleControlHeight");
			OnPropertyChanged("StyleControlSmallHeight");
			OnPropertyChanged("StyleCombBoxHeight");
			OnPropertyChanged("StyleIconImageHeight");
			OnPropertyChanged("StyleAdminBorderHeight");
			OnPropertyChanged("StyleBatteryImageHeight");
			OnPropertyChanged("StyleHelpButtonHeight");
			OnPropertyChanged("StyleTextFontSizeTitle");
			OnPropertyChanged("StyleTextFontSizeSubTitle");
			OnPropertyChanged("StyleTextFontSizeBig");
			OnPropertyChanged("StyleTextFontSizeNormal");
			OnPropertyChanged("StyleTextFontSizeSmall");
			OnPropertyChanged("StyleControlLeftMargin");
			OnPropertyChanged("StyleControlTopMargin");
			OnPropertyChanged("StyleControlBottomMargin");
			OnPropertyChanged("StyleControlLeftTopMargin");
			OnPropertyChanged("StyleControlLeftTopBottomMargin");
			OnPropertyChanged("StyleControlLeftTopBottomRightMargin");
			OnPropertyChanged("StyleControlLeftMarginWide");
			OnPropertyChanged("StyleControlTopMarginWide");
			OnPropertyChanged("StyleControlBottomMarginWide");
			OnPropertyChanged("StyleControlLeftTopMarginWide");
			OnPropertyChanged("StyleControlLeftTopBottomMarginWide");
			OnPropertyChanged("StyleControlLeftMarginNarrow");
			OnPropertyChanged("StyleControlTopMarginNarrow");
			OnPropertyChanged("StyleControlBottomMarginNarrow");
			OnPropertyChanged("StyleControlLeftTopMarginNarrow");
			OnPropertyChanged("StyleControlLeftTopBottomMarginNarrow");
			OnPropertyChanged("StyleUiContentPadding");
			OnPropertyChanged("StyleUiContentMargin");
			OnPropertyChanged("StyleExplanationMargin");
			OnPropertyChanged("GridSubItemWidth");
			OnPropertyChanged("GridSubItemHeight");

		}

		#endregion Size Control

		#region Signature Verification
		/// <summary>
		/// Checks plug-in signatures in three levels: MainItems.xml lists the main modules, each
		/// module folder has a SubItems.xml, and each sub folder has a UI.xml. A module is checked
		/// at &lt;folder&gt;\&lt;name&gt;\&lt;name&gt;.dll. A level's children are read only when
		/// its own DLL verified, so children of a failed parent never reach MelbetecSignInfoList
		/// and VerifyIXRIFENSignature reports false for them. When MiscDLL is null the method returns
		/// at once and earlier results stay in the list.
		/// </summary>
		public void VerifyIXRIFENSignatureForAllDLL( string XMLFolderPath )
		{
			if (MiscDLL != null)
			{
				// Cleared first so that each full run replaces the earlier results instead of
				// adding to them.
				MelbetecSignInfoList.Clear();
				// Each parser is reused for every parent in its loop. Its list is only read after
				// a LoadXML call for that parent returned true.
				ItemsXML itemsXml = new ItemsXML();
				ItemsXML ui_itemsXml = new ItemsXML();
				ItemsXML subitemsXml = new ItemsXML();
				bool bSignVerify = false;

				if ( itemsXml.LoadXML( Path.Combine( XMLFolderPath, "MainItems.xml") ))
				{
					for (int i = 0; i < itemsXml.ItemsDllNameList.Count; i++ )
					{
						// The try blocks are per item. An exception on one DLL skips that DLL and
						// everything below it, and the loop goes on with the next sibling. If
						// VerifySign itself throws, no entry is added, so lookups for that path
						// report false.
						try
						{
							string filePath = Path.Combine( XMLFolderPath, itemsXml.ItemsDllNameList[i],  itemsXml.ItemsDllNameList[i] + ".dll" );
							// VerifySign takes the path by ref, and the entry records filePath as
							// it stands after the call. VerifyIXRIFENSignature matches on that exact
							// string, so lookups must use the same path form.
							bSignVerify = MiscDLL.VerifySign(ref filePath);
							MelbetecSignInfoList.Add( new LorvolinSignInfo(filePath, bSignVerify) );

							// The && short-circuits, so SubItems.xml is never loaded for a main
							// module that failed verification.
							if ( bSignVerify && subitemsXml.LoadXML( Path.Combine( XMLFolderPath, itemsXml.ItemsDllNameList[i], "SubItems.xml") ))
							{
								for (int j = 0; j < subitemsXml.ItemsDllNameList.Count; j++ )
								{
									try
									{
										string sub_filePath = Path.Combine( XMLFolderPath, itemsXml.ItemsDllNameList[i], subitemsXml.ItemsDllNameList[j],  subitemsXml.ItemsDllNameList[j] + ".dll" );
										bSignVerify = MiscDLL.VerifySign(ref sub_filePath);
										MelbetecSignInfoList.Add( new LorvolinSignInfo(sub_filePath, bSignVerify) );

										// The same rule applies one level down: UI.xml is read
										// only when the sub-item DLL verified.
										if ( bSignVerify && ui_itemsXml.LoadXML( Path.Combine( XMLFolderPath, itemsXml.ItemsDllNameList[i], subitemsXml.ItemsDllNameList[j], "UI.xml") ))
										{
											for (int k = 0; k < ui_itemsXml.ItemsDllNameList.Count; k++ )
											{
												try
												{
													string ui_filePath = Path.Combine( XMLFolderPath, itemsXml.ItemsDllNameList[i], 
														subitemsXml.ItemsDllNameList[j], ui_itemsXml.ItemsDllNameList[k],  ui_itemsXml.ItemsDllNameList[k] + ".dll" );
													bSignVerify = MiscDLL.VerifySign(ref ui_filePath);
													MelbetecSignInfoList.Add( new LorvolinSignInfo(ui_filePath, bSignVerify) );
												}
												catch(Exception)
												{
												}
											}
										}
									}
									catch(Exception)
									{
									}
								}
							}
						}
						catch(Exception)
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Finds the first entry whose path equals the argument by ordinal, case-sensitive string
		/// comparison, and returns that entry's flag. A differently cased or formatted path, or one
		/// never checked, gives false.
		/// </summary>
		public bool VerifyIXRIFENSignature(string filePath)
		{
			LorvolinSignInfo mInfo = MelbetecSignInfoList.Find( item => item.DllFilePath == filePath);
			if (mInfo != null)
			{
				return mInfo.bDaltaRia;
			}

		    return false;
		}
		#endregion Signature Verification

		#region Open Help File

		/// <summary>
		/// Looks for a help shortcut under CommonApplicationData\Lorvolin\pcmanual\PDboard in three
		/// languages: the UI language prefix, then en, then ja. The first file found is opened.
		/// </summary>
		public void OpenHelpFile( string helpfilePath )
		{
			// The flag and target are only set together when a candidate file exists; the loop
			// stops at the first hit.
			bool FILE_EXIST_FLAG = false;
			string Target_URL="";
			// A null or empty name skips the language search and goes straight to the direct-path
			// check below.
			if ( ( helpfilePath != null ) && ( helpfilePath != "") )
			{
				// The search order is the UI language prefix, then en, then ja. When the UI
				// language is itself en or ja, that language is simply tried twice.
				string [] SearchLanguageArray = { GetManualLinkPrefix(), "en", "ja" };
				// The greedy group keeps everything between the leading and trailing two-letter
				// codes. Replacing with SearchLanguage puts the language at both ends:
				// "en_intro_en.lnk" searched for "ja" becomes "ja_intro_ja.lnk". A name that does
				// not match is left unchanged.
				Regex regex = new Regex( @"^[a-z]{2}(.*)[a-z]{2}\.lnk$" );
				foreach (string SearchLanguage in SearchLanguageArray)
				{
					try
					{
						// First candidate: the language-swapped name directly in the help folder.
						// The name is lowercased first, so the regex, which only matches lowercase
						// letters, also sees uppercase input.
						string currentlanguageFile = System.IO.Path.Combine(
									Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), 
										"Lorvolin\\pcmanual\\PDboard\\",
										regex.Replace( helpfilePath.ToLower(), SearchLanguage + "$1" + SearchLanguage + ".lnk" ) );
						// Second candidate: a per-language subfolder holding name_lang.lnk.
						// Example: "intro" with "en" gives en\intro_en.lnk.
						string currentlanguageFile2 = System.IO.Path.Combine(
									Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), 
										"Lorvolin\\pcmanual\\PDboard\\",
										SearchLanguage,
										helpfilePath.ToLower() + "_" + SearchLanguage + ".lnk" );
						if ( System.IO.File.Exists( currentlanguageFile ) )
						{
							Target_URL = currentlanguageFile;
							FILE_EXIST_FLAG = true;
							break;
						}
						else if ( System.IO.File.Exists( currentlanguageFile2 ) )
						{
							Target_URL = currentlanguageFile2;
							FILE_EXIST_FLAG = true;
							break;
						}
						else
						{
							continue;
						}
					}
					catch(Exception)
					{
					}
				}
			}
			// The found file is opened with Process.Start.
			if (FILE_EXIST_FLAG)
			{
				System.Diagnostics.Process.Start( Target_URL );
			}
			else
			{
				// Fallback: the name as given, not lowercased, directly in the help folder. If
				// that is missing too, a localized error message is shown and nothing is opened.
				Target_URL = System.IO.Path.Combine(
							Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), 
								"Lorvolin\\pcmanual\\PDboard\\",
								helpfilePath );
				if ( System.IO.File.Exists( Target_URL ) )
				{
					System.Diagnostics.Process.Start( Target_URL );
				}
				else
				{
					MessageBox.Show( Properties.Resources.ERROR_NOT_FOUND_HELP_FILE, Properties.Resources.APP_NAME );
				}
			}
		}

		/// <summary>
		/// Maps the UI culture to a manual language code. Simplified Chinese cultures give "cn",
		/// zh-TW gives "tw", the other listed traditional cultures give "ct", and any other Chinese
		/// culture gives "en". Non-Chinese cultures return their two-letter ISO name, for example
		/// "de" for a German UI.
		/// </summary>
		private string GetManualLinkPrefix()
		{
			string currentUICultureName = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			string currentOSLanguageName = System.Globalization.CultureInfo.CurrentUICulture.Name;
			if ( currentUICultureName == "zh" )
			{
				if ( ( currentOSLanguageName == "zh-CHS" ) || ( currentOSLanguageName == "zh-CN" ) || 
					( currentOSLanguageName == "zh-Hans" ) || ( currentOSLanguageName == "zh-SG" ) )
				{
					return "cn";
				}
				else if ( currentOSLanguageName == "zh-TW" )
				{
					return "tw";
				}
				else if ( ( currentOSLanguageName == "zh-CHT" ) || ( currentOSLanguageName == "zh-HK" ) || 
					( currentOSLanguageName == "zh-Hant" )  || ( currentOSLanguageName == "zh-MO" ) )
				{
					return "ct";
				}
				else
				{
					return "en";
				}
			}
			else
			{
				return currentUICultureName;
			}
		}

		#endregion

		
		public event PropertyChangedEventHandler PropertyChanged;

		#region Parameter

		#region public Common
		/// <summary>
		/// A snapshot of the work-area size taken when the object is created, with its origin fixed
		/// at 0,0. It is a public field and nothing here updates it, so the orientation checks keep
		/// using the size at startup unless a caller replaces it.
		/// </summary>
		public Rect rMinWorkArea = new Rect(new System.Windows.Point(0, 0), new System.Windows.Point(System.Windows.SystemParameters.WorkArea.Width, System.Windows.SystemParameters.WorkArea.Height));

		/// <summary>
		/// Notification is raised only when the flag is set to true; setting it back to false is
		/// silent.
		/// </summary>
		public bool DieSoon
		{
			get
			{
				return _DieSoon;
			}
			set
			{
				_DieSoon = value;
				if (_DieSoon)
				{
					OnPropertyChanged("DieSoon");
				}
			}
		}

		public bool TopPageLoaded
		{
			get
			{
				return _TopPageLoaded;
			}
			set
			{
				_TopPageLoaded = value;
				OnPropertyChanged("TopPageLoaded");
			}
		}

		/// <summary>
		/// The read-only layout properties below are written only by SetControlSize and, for some
		/// of them, the SelectedMainItemName setter. Each stays 0 until the first SetControlSize
		/// call.
		/// </summary>
		public double TopPageWindowWidth
		{
			get
			{
				return _TopPageWindowWidth;
			}
		}

		public double TopPageWindowHeight
		{
			get
			{
				return _TopPageWindowHeight;
			}
		}

		public double StyleSubItemHeight
		{
			get
			{
				return _StyleSubItemHeight;
			}
		}

		public double StyleControlHeight
		{
			get
			{
				return _StyleControlHeight;
			}
		}

		public double StyleControlSmallHeight
		{
			get
			{
				return _StyleControlSmallHeight;
			}
		}

		public double StyleCombBoxHeight
		{
			get
			{
				return _StyleCombBoxHeight;
			}
		}

		/// <summary>
		/// The backing field is spelled _StyleIcomImageHeight, but notifications use this
		/// property's name.
		/// </summary>
		public double StyleIconImageHeight
		{
			get
			{
				return _StyleIcomImageHeight;
			}
		}

		public double StyleAdminBorderHeight
		{
			get
			{
				return _StyleAdminBorderHeight;
			}
		}

		public double StyleBatteryImageHeight
		{
			get
			{
				return _StyleBatteryImageHeight;
			}
		}

		public double StyleHelpButtonHeight
		{
			get
			{
				return _StyleHelpButtonHeight;
			}
		}

		public double StyleTextFontSizeTitle
		{
			get
			{
				return _StyleTextFontSizeTitle;
			}
		}

		public double StyleTextFontSizeSubTitle
		{
			get
			{
				return _StyleTextFontSizeSubTitle;
			}
		}

		public double StyleTextFontSizeBig
		{
			get
			{
				return _StyleTextFontSizeBig;
			}
		}

		public double StyleTextFontSizeNormal
		{
			get
			{
				return _StyleTextFontSizeNormal;
			}
		}

		public double StyleTextFontSizeSmall
		{
			get
			{
				return _StyleTextFontSizeSmall;
			}
		}

		/// <summary>
		/// Thickness is a struct, so each getter hands out a copy. A binding sees new sides only
		/// after the matching PropertyChanged is raised.
		/// </summary>
		public Thickness StyleControlLeftMargin
		{
			get
			{
				return _StyleControlLeftMargin;
			}
		}

		public Thickness StyleControlTopMargin
		{
			get
			{
				return _StyleControlTopMargin;
			}
		}

		public Thickness StyleControlBottomMargin
		{
			get
			{
				return _StyleControlBottomMargin;
			}
		}

		public Thickness StyleControlLeftTopMargin
		{
			get
			{
				return _StyleControlLeftTopMargin;
			}
		}

		public Thickness StyleControlLeftTopBottomMargin
		{
			get
			{
				return _StyleControlLeftTopBottomMargin;
			}
		}

		public Thickness StyleControlLeftTopBottomRightMargin
		{
			get
			{
				return _StyleControlLeftTopBottomRightMargin;
			}
		}

		public Thickness StyleControlLeftMarginWide
		{
			get
			{
				return _StyleControlLeftMarginWide;
			}
		}

		public Thickness StyleControlTopMarginWide
		{
			get
			{
				return _StyleControlTopMarginWide;
			}
		}

		public Thickness StyleControlBottomMarginWide
		{
			get
			{
				return _StyleControlBottomMarginWide;
			}
		}

		public Thickness StyleControlLeftTopMarginWide
		{
			get
			{
				return _StyleControlLeftTopMarginWide;
			}
		}

		public Thickness StyleControlLeftTopBottomMarginWide
		{
			get
			{
				return _StyleControlLeftTopBottomMarginWide;
			}
		}

		public Thickness StyleControlLeftMarginNarrow
		{
			get
			{
				return _StyleControlLeftMarginNarrow;
			}
		}

		public Thickness StyleControlTopMarginNarrow
		{
			get
			{
				return _StyleControlTopMarginNarrow;
			}
		}

		public Thickness StyleControlBottomMarginNarrow
		{
			get
			{
				return _StyleControlBottomMarginNarrow;
			}
		}

		public Thickness StyleControlLeftTopMarginNarrow
		{
			get
			{
				return _StyleControlLeftTopMarginNarrow;
			}
		}

		public Thickness StyleControlLeftTopBottomMarginNarrow
		{
			get
			{
				return _StyleControlLeftTopBottomMarginNarrow;
			}
		}

		public Thickness StyleUiContentPadding
		{
			get
			{
				return _StyleUiContentPadding;
			}
		}

		public Thickness StyleUiContentMargin
		{
			get
			{
				return _StyleUiContentMargin;
			}
		}

		public Thickness StyleExplanationMargin
		{
			get
			{
				return _StyleExplanationMargin;
			}
		}

		public double GridSubItemWidth
		{
			get
			{
				return _GridSubItemWidth;
			}
		}

		public double GridSubItemHeight
		{
			get
			{
				return _GridSubItemHeight;
			}
		}

		/// <summary>
		/// Every Style getter uses the same lookup: the first ResourcePerSkin whose Skin equals the
		/// current skin, or null when none matches.
		/// </summary>
		public Style StyleMainItemButton
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleMainItemButton;
					}
				}

				return null;
			}
		}

		public Style StyleSubItemButton
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleSubItemButton;
					}
				}

				return null;
			}
		}

		public Style StyleNormalButton
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleNormalButton;
					}
				}

				return null;
			}
		}

		public Style StyleAdminButton
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleAdminButton;
					}
				}

				return null;
			}
		}

		public Style StyleRestoreButton
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleRestoreButton;
					}
				}

				return null;
			}
		}

		public Style StyleSettingButton
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleSettingButton;
					}
				}

				return null;
			}
		}

		public Style StyleHelpButton
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleHelpButton;
					}
				}

				return null;
			}
		}

		public Style StyleCloseButton
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleCloseButton;
					}
				}

				return null;
			}
		}

		public Style StyleBackButton
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleBackButton;
					}
				}

				return null;
			}
		}

		public Style StyleSlider
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleSlider;
					}
				}

				return null;
			}
		}

		public Style StyleSliderPower
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleSliderPower;
					}
				}

				return null;
			}
		}

		public Style StyleCheckBox
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleCheckBox;
					}
				}

				return null;
			}
		}

		public Style StyleCheckBoxMultiLine
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleCheckBoxMultiLine;
					}
				}

				return null;
			}
		}

		public Style StyleRadioButton
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleRadioButton;
					}
				}

				return null;
			}
		}

		public Style StylePwrOpenButton
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StylePwrOpenButton;
					}
				}

				return null;
			}
		}

		public Style StyleComboBox
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleComboBox;
					}
				}

				return null;
			}
		}

		public Style StyleComboBoxItem
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleComboBoxItem;
					}
				}

				return null;
			}
		}

		public Style StyleAdminComboBox
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleAdminComboBox;
					}
				}

				return null;
			}
		}

		public Style StyleAdminComboBoxItem
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleAdminComboBoxItem;
					}
				}

				return null;
			}
		}

		public Style StyleBorder
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleBorder;
					}
				}

				return null;
			}
		}

		public Style StyleBorderSeparatorLine
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleBorderSeparatorLine;
					}
				}

				return null;
			}
		}

		public Style StyleLabelMainColor
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleLabelMainColor;
					}
				}

				return null;
			}
		}

		public Style StyleLabelSubColor
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleLabelSubColor;
					}
				}

				return null;
			}
		}

		public Style StyleLabelUndefinedFontStyleSubColor
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleLabelUndefinedFontStyleSubColor;
					}
				}

				return null;
			}
		}

		public Style StyleLabelHighlightedColor
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleLabelHighlightedColor;
					}
				}

				return null;
			}
		}

		public Style StyleLabelAdminModeColor
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleLabelAdminModeColor;
					}
				}

				return null;
			}
		}

		public Style StyleLabelAdminModeSeparator
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleLabelAdminModeSeparator;
					}
				}

				return null;
			}
		}

		public Style StyleTextBlockMainColor
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleTextBlockMainColor;
					}
				}

				return null;
			}
		}

		public Style StyleTextBlockSubColor
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleTextBlockSubColor;
					}
				}

				return null;
			}
		}

		public Style StyleTextBlockHighlightedColor
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleTextBlockHighlightedColor;
					}
				}

				return null;
			}
		}

		public Style StyleTextBlockAdminModeColor
		{
			get
			{
				foreach (ResourcePerSkin ms in _AppInfoPerSkin)
				{
					if (ms.Skin == _Skin)
					{
						return ms.StyleTextBlockAdminModeColor;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Changing the skin rebuilds nothing. It re-raises the names of the skin-dependent Style
		/// and Brush properties so bindings query the getters again. A new skin-dependent property
		/// must also be added to this list.
		/// </summary>
		public SkinType Skin
		{
			get
			{
				return _Skin;
			}
			set
			{
				_Skin = value;
				OnPropertyChanged("Skin");
				OnPropertyChanged("StyleMainItemButton");
				OnPropertyChanged("StyleSubItemButton");
				OnPropertyChanged("StyleNormalButton");
				OnPropertyChanged("StyleAdminButton");
				OnPropertyChanged("StyleRestoreButton");
				OnPropertyChanged("StyleHelpButton");
				OnPropertyChanged("StyleSettingButton");
				OnPropertyChanged("StyleCloseButton");
				OnPropertyChanged("StyleBackButton");
				OnPropertyChanged("StyleSlider");
				OnPropertyChanged("StyleSliderPower");
				OnPropertyChanged("StyleCheckBox");
				OnPropertyChanged("StyleCheckBoxMultiLine");
				OnPropertyChanged("StyleRadioButton");
				OnPropertyChanged("StyleComboBox");
				OnPropertyChanged("StyleComboBoxItem");
				OnPropertyChanged("StyleAdminComboBox");
				OnPropertyChanged("StyleAdminComboBoxItem");
				OnPropertyChanged("StylePwrOpenButton");
				OnPropertyChanged("StyleBorder");
				OnPropertyChanged("StyleBorderSeparatorLine");
				OnPropertyChanged("StyleLabelMainColor");
				OnPropertyChanged("StyleLabelSubColor");
				OnPropertyChanged("StyleLabelUndefinedFontStyleSubColor");
				OnPropertyChanged("StyleLabelHighlightedColor");
				OnPropertyChanged("StyleLabelAdminModeColor");
				OnPropertyChanged("StyleTextBlockMainColor");
				OnPropertyChanged("StyleTextBlockSubColor");
				OnPropertyChanged("StyleTextBlockHighlightedColor");
				OnPropertyChanged("StyleTextBlockAdminModeColor");
				OnPropertyChanged("StyleLabelAdminModeSeparator");

				OnPropertyChanged("BrushBackground");
				OnPropertyChanged("BrushBackgroundTitle");
				OnPropertyChanged("BrushBackgroundMainItem");
				OnPropertyChanged("BrushBackgroundSubItem");
				OnPropertyChanged("BrushBackgroundMainItemBorder");
			}
		}

		/// <summary>
		/// These plain setters raise no PropertyChanged, so a binding does not see later changes to
		/// these values.
		/// </summary>
		public string ControlFolderPath
		{
			get
			{
				return _ControlFolderPath;
			}
			set
			{
				_ControlFolderPath = value;
			}
		}

		public string ModelId
		{
			get
			{
				return _ModelId;
			}
			set
			{
				_ModelId = value;
			}
		}

		public string ModelName
		{
			get
			{
				return _ModelName;
			}
			set
			{
				_ModelName = value;
			}
		}
		#endregion public Common
		#region public Administrator
		/// <summary>
		/// Stores the selection and reapplies only the item-dependent part of SetControlSize:
		/// top/bottom margins, content margin and padding, and the grid size. It reuses
		/// _HeightMargin, the wide and narrow Left margins, the sub-item and control heights, and
		/// the window size from the last SetControlSize call. Heights and fonts are not recomputed.
		/// </summary>
		public string SelectedMainItemName
		{
			get
			{
				return _SelectedMainItemName;
			}
			set
			{
				_SelectedMainItemName = value;
				// _StyleControlLeftMarginWide.Left and _StyleControlLeftMarginNarrow.Left hold
				// _WidthMarginWide and _WidthMarginNarrow, so this matches the offsets chosen in
				// SetControlSize.
				double uMarginWidthOffset = _StyleControlLeftMarginWide.Left;
				double uMarginHeightOffset = 1.5;
				if (rMinWorkArea.Width > rMinWorkArea.Height || _IsSmallDisplay)
				{
					if (_SelectedMainItemName != null)
					{
						if (_SelectedMainItemName == "MiStatus.dll" || _SelectedMainItemName == "MiApps.dll")
						{
							uMarginWidthOffset = _StyleControlLeftMarginNarrow.Left;
							uMarginHeightOffset = 1.0;
						}
					}
				}

				// Left and Right sides are left as SetControlSize set them; only the vertical
				// sides depend on the selected item.
				_StyleControlTopMargin.Top = _HeightMargin * uMarginHeightOffset;
				_StyleControlBottomMargin.Bottom = _HeightMargin * uMarginHeightOffset;
				_StyleControlLeftTopMargin.Top = _HeightMargin * uMarginHeightOffset;
				_StyleControlLeftTopBottomMargin.Top = _HeightMargin * uMarginHeightOffset;
				_StyleControlLeftTopBottomMargin.Bottom = _HeightMargin * uMarginHeightOffset;
				_StyleControlLeftTopBottomRightMargin.Top = _HeightMargin * uMarginHeightOffset;
				_StyleControlLeftTopBottomRightMargin.Bottom = _HeightMargin * uMarginHeightOffset;

				_StyleUiContentMargin.Bottom = uMarginWidthOffset;
				_StyleUiContentPadding.Top = uMarginWidthOffset;
				_StyleUiContentPadding.Bottom = uMarginWidthOffset;
				double uResizeMarginW = SystemParameters.ResizeFrameVerticalBorderWidth * 2;
				double uResizeMarginH = SystemParameters.WindowCaptionHeight + SystemParameters.ResizeFrameHorizontalBorderHeight * 2;

				if (rMinWorkArea.Width > rMinWorkArea.Height)
				{
					_GridSubItemWidth = TopPageWindowWidth - uResizeMarginW - (_StyleSubItemHeight + (_StyleControlHeight / 1.5)) * 2 - _StyleUiContentMargin.Left - StyleUiContentMargin.Right - _StyleUiContentPadding.Left - _StyleUiContentPadding.Right;
					if (_IsSmallDisplay)
					{
						_GridSubItemHeight = ((TopPageWindowHeight - uResizeMarginH) * 77.0 / 90.0) - (_StyleControlHeight / 2) - _StyleUiContentMargin.Top - _StyleUiContentMargin.Bottom - _StyleUiContentPadding.Top - _StyleUiContentPadding.Bottom;
					}
					else
					{
						_GridSubItemHeight = ((TopPageWindowHeight - uResizeMarginH) * 80.0 / 90.0) - (_StyleControlHeight / 2) - _StyleUiContentMargin.Top - _StyleUiContentMargin.Bottom - _StyleUiContentPadding.Top - _StyleUiContentPadding.Bottom;
					}
				}
				else
				{
					_GridSubItemWidth = TopPageWindowWidth - uResizeMarginW - ((_StyleControlHeight / 1.5) * 2) - _StyleUiContentMargin.Left - StyleUiContentMargin.Right - _StyleUiContentPadding.Left - _StyleUiContentPadding.Right;
					if (_IsSmallDisplay)
					{
						_GridSubItemHeight = ((TopPageWindowHeight - uResizeMarginH) * 541.0 / 640) - (_StyleControlHeight / 2) - _StyleUiContentMargin.Top - _StyleUiContentMargin.Bottom - _StyleUiContentPadding.Top - _StyleUiContentPadding.Bottom;
					}
					else
					{
						_GridSubItemHeight = ((TopPageWindowHeight - uResizeMarginH) * 287.0 / 320) - (_StyleControlHeight / 2) - _StyleUiContentMargin.Top - _StyleUiContentMargin.Bottom - _StyleUiContentPadding.Top - _StyleUiContentPadding.Bottom;
					}
				}

				// Only the values this setter changed are announced.
				OnPropertyChanged("StyleControlTopMargin");
				OnPropertyChanged("StyleControlBottomMargin");
				OnPropertyChanged("StyleControlLeftTopMargin");
				OnPropertyChanged("StyleControlLeftTopBottomMargin");
				OnPropertyChanged("StyleControlLeftTopBottomRightMargin");
				OnPropertyChanged("StyleUiContentMargin");
				OnPropertyChanged("StyleUiContentPadding");
				OnPropertyChanged("GridSubItemWidth");
				OnPropertyChanged("GridSubItemHeight");
			}
		}

		public string SelectedSubItemName
		{
			get
			{
				return _SelectedSubItemName;
			}
			set
			{
				_SelectedSubItemName = value;
			}
		}

		public bool Administrator
		{
			get
			{
				return _Administrator;
			}
			set
			{
				_Administrator = value;
				OnPropertyChanged("Administrator");
			}
		}

		/// <summary>
		/// ApplicationTitle is derived from this flag, so its change is announced here as well.
		/// </summary>
		public bool DisplayAdminSetting
		{
			get
			{
				return _DisplayAdminSetting;
			}
			set
			{
				_DisplayAdminSetting = value;
				OnPropertyChanged("DisplayAdminSetting");
				OnPropertyChanged("ApplicationTitle");
			}
		}

		/// <summary>
		/// With the admin setting shown, the title is the app name followed by the admin title in
		/// parentheses, for example "Name (Admin)"; otherwise it is the app name alone.
		/// </summary>
		public string ApplicationTitle
		{
			get
			{
				if (_DisplayAdminSetting)
				{
					return string.Format("{0} ({1})", Properties.Resources.APP_NAME, Properties.Resources.ADMIN_SETTING_TITLE);
				}

				return Properties.Resources.APP_NAME;

			}
		}

		public bool DebugMode
		{
			get
			{
				return _DebugMode;
			}
			set
			{
				_DebugMode = value;
			}
		}

		public bool RestoreDefaultMode
		{
			get
			{
				return _RestoreDefaultMode;
			}
			set
			{
				_RestoreDefaultMode = value;
			}
		}

		public string RestoreDefaultTarget
		{
			get
			{
				return _RestoreDefaultTarget;
			}
			set
			{
				_RestoreDefaultTarget = value;
			}
		}

		/// <summary>
		/// Setting this only changes the stored flag. The layout follows it at the next
		/// SetControlSize or SelectedMainItemName call.
		/// </summary>
		public bool IsSmallDisplay
		{
			get
			{
				return _IsSmallDisplay;
			}
			set
			{
				_IsSmallDisplay =  value;
			}
		}
		#endregion public Administrator

		#region public Log
		public uint OSType { get; set; }

		public bool ImportSetting
		{
			get
			{
				return _ImportSetting;
			}
			set
			{
				_ImportSetting = value;
				OnPropertyChanged("ImportSetting");
			}
		}
		#endregion public Log

		#region Resource parameter
		/// <summary>
		/// The brush getters use the same first-match skin lookup as the Style getters and return
		/// null when no skin entry matches.
		/// </summary>
		public SolidColorBrush BrushBackground
		{
			get
			{
				foreach (ResourcePerSkin i in _AppInfoPerSkin)
				{
					if (i.Skin == _Skin)
					{
						return i.BrushBackground;
					}
				}

				return null;
			}
		}

		public SolidColorBrush BrushBackgroundTitle
		{
			get
			{
				foreach (ResourcePerSkin i in _AppInfoPerSkin)
				{
					if (i.Skin == _Skin)
					{
						return i.BrushBackgroundTitle;
					}
				}

				return null;
			}
		}

		public SolidColorBrush BrushBackgroundMainItem
		{
			get
			{
				foreach (ResourcePerSkin i in _AppInfoPerSkin)
				{
					if (i.Skin == _Skin)
					{
						return i.BrushBackgroundMainItem;
					}
				}

				return null;
			}
		}

		public SolidColorBrush BrushBackgroundSubItem
		{
			get
			{
				foreach (ResourcePerSkin i in _AppInfoPerSkin)
				{
					if (i.Skin == _Skin)
					{
						return i.BrushBackgroundSubItem;
					}
				}

				return null;
			}
		}

		public SolidColorBrush BrushBackgroundMainItemBorder
		{
			get
			{
				foreach (ResourcePerSkin i in _AppInfoPerSkin)
				{
					if (i.Skin == _Skin)
					{
						return i.BrushBackgroundMainItemBorder;
					}
				}

				return null;
			}
		}
		#endregion Resource parameter

		#endregion Paramater

		/// <summary>
		/// The handler is copied to a local first, so a subscriber removed between the null check
		/// and the call cannot cause a null invocation.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;

			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#region Parameter

		// Window policy
		private bool _TopPageLoaded;
		private bool _DieSoon;
		#region Common
		private double _TopPageWindowWidth;
		private double _TopPageWindowHeight;
		private SkinType _Skin;
		/// <summary>
		/// Filled once in the constructor, with one entry per supported skin.
		/// </summary>
		private List<ResourcePerSkin> _AppInfoPerSkin = new List<ResourcePerSkin>();
		private double _StyleSubItemHeight;
		private double _StyleControlHeight;
		private double _StyleControlSmallHeight;
		private double _StyleCombBoxHeight;
		private double _StyleIcomImageHeight;
		private double _StyleAdminBorderHeight;
		private double _StyleBatteryImageHeight;
		private double _StyleHelpButtonHeight;
		/// <summary>
		/// Base margin units from the last SetControlSize call. The SelectedMainItemName setter
		/// reads _HeightMargin from here.
		/// </summary>
		private double _WidthMargin;
		private double _WidthMarginWide;
		private double _WidthMarginNarrow;
		private double _HeightMargin;
		private double _HeightMarginWide;
		private double _HeightMarginNarrow;
		private double _StyleTextFontSizeTitle;
		private double _StyleTextFontSizeSubTitle;
		private double _StyleTextFontSizeBig;
		private double _StyleTextFontSizeNormal;
		private double _StyleTextFontSizeSmall;
		private Thickness _StyleControlLeftMargin;
		private Thickness _StyleControlTopMargin;
		private Thickness _StyleControlBottomMargin;
		private Thickness _StyleControlLeftTopMargin;
		private Thickness _StyleControlLeftTopBottomMargin;
		private Thickness _StyleControlLeftTopBottomRightMargin;
		private Thickness _StyleControlLeftMarginWide;
		private Thickness _StyleControlTopMarginWide;
		private Thickness _StyleControlBottomMarginWide;
		private Thickness _StyleControlLeftTopMarginWide;
		private Thickness _StyleControlLeftTopBottomMarginWide;
		private Thickness _StyleControlLeftMarginNarrow;
		private Thickness _StyleControlTopMarginNarrow;
		private Thickness _StyleControlBottomMarginNarrow;
		private Thickness _StyleControlLeftTopMarginNarrow;
		private Thickness _StyleControlLeftTopBottomMarginNarrow;
		private Thickness _StyleUiContentPadding;
		private Thickness _StyleUiContentMargin;
		private Thickness _StyleExplanationMargin;
		private double _GridSubItemWidth;
		private double _GridSubItemHeight;
		private string _ControlFolderPath;        //< Path of Main*.exe
		private string _ModelId;           //< Model ID of Main*.exe
		#endregion Common

		#region Administrator
		private string _SelectedMainItemName;
		private string _SelectedSubItemName;
		private string _ModelName;        //< Model name of Main*.exe
		/// <summary>
		/// Input only: SetControlSizeForSubItemButtonChanged copies it into _MaxSubItemButtonNum
		/// when it is below the constant.
		/// </summary>
		public double MaxSubItemButtonNum;
		/// <summary>
		/// The button count that SetControlSize compares against its thresholds. It starts at the
		/// maximum constant until a smaller count is accepted.
		/// </summary>
		private double _MaxSubItemButtonNum = CommonConstant.MAX_SUBITEM_BUTTON_NUM;
		private bool _Administrator;
		private bool _DisplayAdminSetting;
		private bool _IsSmallDisplay;
		#endregion Administrator

		#region Control
		public IntPtr hWndTopPage;
		/// <summary>
		/// When null, VerifyIXRIFENSignatureForAllDLL does nothing, and every lookup then depends
		/// on whatever the list already holds.
		/// </summary>
		public Lorvolin.Misc.CMiscDLL MiscDLL;
		public List<UIItemVisibilityInfo> _UIItemVisibilityInfoList = new List<UIItemVisibilityInfo>();
		#endregion Control

		#region Log
		private bool _ImportSetting;
		public List<InitializeTime> UiItemDebugInfo = new List<InitializeTime>();
		#endregion Log

		#region Administrator Control Backup Restore
		private bool _DebugMode;
		private bool _RestoreDefaultMode;
		/// <summary>
		/// Starts as an empty string rather than null.
		/// </summary>
		private string _RestoreDefaultTarget = "";
		#endregion Administrator Control Backup Restore

		#region Signature Verification
		/// <summary>
		/// Filled by VerifyIXRIFENSignatureForAllDLL and read by VerifyIXRIFENSignature. A path that is
		/// absent counts as unverified.
		/// </summary>
		public List<LorvolinSignInfo> MelbetecSignInfoList = new List<LorvolinSignInfo>();
		#endregion Signature Verification

		#endregion

	}
}
