/*
 * Shows a paged table of stored battle results: ten rows by eight columns per page, with ten
 * numbered page buttons below. Entering the Rating scene or pressing a page button runs
 * TryGetRating. That method moves the highlight underline to the selected button, resets every
 * cell to placeholder text and then fills the rows for the current page. Results are held in
 * _battleResults and reloaded from DataManager only when more than UpdateDelay minutes have passed
 * since the last load; otherwise the cached list is reused. CreateContent must run before the
 * first scene change, because TryGetRating works on the buttons and cells that CreateContent
 * builds.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using InfinityWarclicker.Data;
using InfinityWarclicker.GamePlay.Managers;
using InfinityWarclicker.Platform;
using InfinityWarclicker.ScreenHelpers;
using InfinityWarclicker.Tools;
using InfinityWarclicker.UI;

namespace InfinityWarclicker.GamePlay.Scenes
{
	public class RatingScene : AbstractUI, IScene
	{
		/// <summary>
		/// Column indices 0 to 7 serve both as slots in _columns and as the second index of _cells.
		/// ColumnsCount must stay one more than the largest index, and each column sits at an x
		/// offset of 125 times its index.
		/// </summary>
		private const int Rank = 0;
		private const int Glors = 1;
		private const int DifficultyLevel = 2;
		private const int BattleDuration = 3;
		private const int GraphoniumRefined = 4;
		private const int UnitsMobilized = 5;
		private const int UnitsEliminated = 6;
		private const int WinLose = 7;
		/// <summary>
		/// With ten pages of ten rows, only result indices 0 to 99 can ever be shown (page 9, row 9
		/// gives 9*10+9 = 99).
		/// </summary>
		private const int PagesCount = 10;
		private const int RowsCount = 10;
		private const int ColumnsCount = 8;
		/// <summary>
		/// Minutes that must pass before another load from DataManager; page switches within this
		/// window reuse the cached list.
		/// </summary>
		private const int UpdateDelay = 1;
		private DateTime _lastRatingRequestTime;
		private int _currentPageNumber;
		private readonly DataManager _dataManager;
		private readonly GameCore _gameCore;
		private readonly UIButton[] _pageNumberButtons;
		private UIImage _strongPageNumberUnderline;
		private readonly UIPanel[] _columns;
		private readonly UILabel[,] _cells;
		/// <summary>
		/// Stays null until the first load; while it is null, FillRating leaves the placeholders in
		/// place.
		/// </summary>
		private List<BattleResult> _battleResults;

		public RatingScene(DataManager dataManager, GameCore gameCore, SpriteBatch spriteBatch, ScreenHelper screenHelper, EventSystem eventSystem, SceneNavigator sceneNavigator, Localizer localizer, CommonContentManager commonContent) : base(spriteBatch, screenHelper, eventSystem, sceneNavigator, localizer, commonContent)
		{
			_dataManager = dataManager;
			_gameCore = gameCore;
			// Backdated by one delay so that the first TryGetRating, which happens after
			// construction, already passes the elapsed-time check and loads data.
			_lastRatingRequestTime = DateTime.UtcNow.AddMinutes(-UpdateDelay);
			_currentPageNumber = 0;
			_pageNumberButtons = new UIButton[PagesCount];
			_columns = new UIPanel[ColumnsCount];
			_cells = new UILabel[RowsCount, ColumnsCount];
			// Rating data is refreshed whenever the navigator switches to this scene, not when the
			// scene is constructed.
			CurrentEventSystem.SceneChanged += EventSystem_SceneChanged;
		}

		private void EventSystem_SceneChanged(string sceneName)
		{
			if (sceneName == SceneNavigator.Rating)
			{
				TryGetRating();
			}
		}

		public override void CreateContent(ContentManager content)
		{
			BindElement(RootPanel, new UIImage(CommonContent.UIBackground, new Point(0, 0), Alignment.Fill, Alignment.Fill));
			BindElement(RootPanel, new UILabel(CommonContent.LargeBoldFont, CurrentLocalizer.GetString("CaptionRating"), Color.White, TitlePosition, Alignment.Fill, Alignment.Start));
			// The back button's label is bound inside the button element returned by
			// BindActiveElement, so it is laid out within the button.
			BindElement(BindActiveElement(RootPanel, new UIButton(() => CurrentSceneNavigator.NavigateBack(), CommonContent.LongButtonSheet, BackButtonPosition, new Point(256, 64), Alignment.Fill, Alignment.End)), new UILabel(CommonContent.LargeBoldFont, CurrentLocalizer.GetString("CaptionBack"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
			CreateRatingGridPanel();
			CreatePaginator();
		}

		/// <summary>
		/// The eight header panels are 125 wide at x = 0, 125, ..., 875, which exactly spans the
		/// 1000-wide grid panel. Each data label is a child of its column panel, so cells inherit
		/// the column's x position.
		/// </summary>
		private void CreateRatingGridPanel()
		{
			var gridPanel = BindElement(RootPanel, new UIPanel(null, new Point(0, 100), new Point(1000, 400), Alignment.Fill, Alignment.Start));
			_columns[Rank] = BindElement(gridPanel, new UIPanel(null, new Point(0, 0), new Point(125, 40), Alignment.Start, Alignment.Start));
			_columns[Glors] = BindElement(gridPanel, new UIPanel(null, new Point(125, 0), new Point(125, 40), Alignment.Start, Alignment.Start));
			_columns[DifficultyLevel] = BindElement(gridPanel, new UIPanel(null, new Point(250, 0), new Point(125, 40), Alignment.Start, Alignment.Start));
			_columns[BattleDuration] = BindElement(gridPanel, new UIPanel(null, new Point(375, 0), new Point(125, 40), Alignment.Start, Alignment.Start));
			_columns[GraphoniumRefined] = BindElement(gridPanel, new UIPanel(null, new Point(500, 0), new Point(125, 40), Alignment.Start, Alignment.Start));
			_columns[UnitsMobilized] = BindElement(gridPanel, new UIPanel(null, new Point(625, 0), new Point(125, 40), Alignment.Start, Alignment.Start));
			_columns[UnitsEliminated] = BindElement(gridPanel, new UIPanel(null, new Point(750, 0), new Point(125, 40), Alignment.Start, Alignment.Start));
			_columns[WinLose] = BindElement(gridPanel, new UIPanel(null, new Point(875, 0), new Point(125, 40), Alignment.Start, Alignment.Start));
			BindElement(_columns[Rank], new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("ColumnRank"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
			BindElement(_columns[Glors], new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("ColumnGlors"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
			BindElement(_columns[DifficultyLevel], new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("ColumnDifficultyLevel"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
			BindElement(_columns[BattleDuration], new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("ColumnBattleDuration"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
			BindElement(_columns[GraphoniumRefined], new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("ColumnGraphoniumRefined"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
			BindElement(_columns[UnitsMobilized], new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("ColumnUnitsMobilized"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
			BindElement(_columns[UnitsEliminated], new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("ColumnUnitsEliminated"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
			BindElement(_columns[WinLose], new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("ColumnWinLose"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
			// A 1000x1 white texture used as a separator under the headers, drawn at y 42, just
			// below the 40-high header panels.
			var lineTexture = CommonContent.CreateTexture2D(1000, 1, Color.White);
			BindElement(gridPanel, new UIImage(lineTexture, new Point(0, 42), Alignment.Start, Alignment.Start));
			// Row r sits at y = 50 + 36*r inside its column, so the last row (r = 9) starts at
			// 374, inside the 400-high grid.
			var rowHeight = 36;
			for (var i = 0; i < RowsCount; i++)
			{
				// Placeholder text shown until FillRating writes a value; the duration column uses
				// a time-shaped placeholder.
				_cells[i, Rank] = BindElement(_columns[Rank], new UILabel(CommonContent.MediumFont, "---", Color.White, new Point(0, 50 + rowHeight * i), Alignment.Fill, Alignment.Start));
				_cells[i, Glors] = BindElement(_columns[Glors], new UILabel(CommonContent.MediumFont, "---", Color.White, new Point(0, 50 + rowHeight * i), Alignment.Fill, Alignment.Start));
				_cells[i, DifficultyLevel] = BindElement(_columns[DifficultyLevel], new UILabel(CommonContent.MediumFont, "---", Color.White, new Point(0, 50 + rowHeight * i), Alignment.Fill, Alignment.Start));
				_cells[i, BattleDuration] = BindElement(_columns[BattleDuration], new UILabel(CommonContent.MediumFont, "--:--:--", Color.White, new Point(0, 50 + rowHeight * i), Alignment.Fill, Alignment.Start));
				_cells[i, GraphoniumRefined] = BindElement(_columns[GraphoniumRefined], new UILabel(CommonContent.MediumFont, "---", Color.White, new Point(0, 50 + rowHeight * i), Alignment.Fill, Alignment.Start));
				_cells[i, UnitsMobilized] = BindElement(_columns[UnitsMobilized], new UILabel(CommonContent.MediumFont, "---", Color.White, new Point(0, 50 + rowHeight * i), Alignment.Fill, Alignment.Start));
				_cells[i, UnitsEliminated] = BindElement(_columns[UnitsEliminated], new UILabel(CommonContent.MediumFont, "---", Color.White, new Point(0, 50 + rowHeight * i), Alignment.Fill, Alignment.Start));
				_cells[i, WinLose] = BindElement(_columns[WinLose], new UILabel(CommonContent.MediumFont, "---", Color.White, new Point(0, 50 + rowHeight * i), Alignment.Fill, Alignment.Start));
			}
		}

		/// <summary>
		/// Restores the same placeholders used at creation, so rows past the end of a short page do
		/// not keep values from the previous page.
		/// </summary>
		private void ClearRatingGrid()
		{
			for (var i = 0; i < RowsCount; i++)
			{
				_cells[i, Rank].UpdateCaption("---", CurrentScreenHelper);
				_cells[i, Glors].UpdateCaption("---", CurrentScreenHelper);
				_cells[i, DifficultyLevel].UpdateCaption("---", CurrentScreenHelper);
				_cells[i, BattleDuration].UpdateCaption("--:--:--", CurrentScreenHelper);
				_cells[i, GraphoniumRefined].UpdateCaption("---", CurrentScreenHelper);
				_cells[i, UnitsMobilized].UpdateCaption("---", CurrentScreenHelper);
				_cells[i, UnitsEliminated].UpdateCaption("---", CurrentScreenHelper);
				_cells[i, WinLose].UpdateCaption("---", CurrentScreenHelper);
			}
		}

		/// <summary>
		/// Buttons are 48 wide at a 50 step, so button p starts at x = 50*p with a 2-pixel gap;
		/// labels show p + 1.
		/// </summary>
		private UIPanel CreatePaginator()
		{
			var paginatorPanel = BindElement(RootPanel, new UIPanel(null, new Point(140, 100), new Point(500, 50), Alignment.End, Alignment.End));
			for (var i = 0; i < PagesCount; i++)
			{
				// The lambda captures this per-iteration copy; capturing the loop variable instead
				// would leave every button seeing the final value 10 and index past the last page.
				var page = i;
				_pageNumberButtons[i] = BindActiveElement(paginatorPanel, new UIButton(() =>
				{
					ChangeRatingPage(page);
				}, CommonContent.DummyTexture, new Point(50 * page, 0), new Point(48, 48), Alignment.Start, Alignment.Fill));
				BindElement(_pageNumberButtons[i], new UILabel(CommonContent.MediumBoldFont, (i + 1).ToInvariantString(), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
			}
			var underlineTexture = CommonContent.CreateTexture2D(499, 1, Color.White);
			BindElement(paginatorPanel, new UIImage(underlineTexture, new Point(2, 8), Alignment.End, Alignment.End));
			var strongUnderlineTexture = CommonContent.CreateTexture2D(50, 3, Color.White);
			// The single thick underline starts under the button for page 0 and is re-bound to
			// whichever button is current each time TryGetRating runs.
			_strongPageNumberUnderline = BindElement(_pageNumberButtons[_currentPageNumber], new UIImage(strongUnderlineTexture, new Point(0, 7), Alignment.Fill, Alignment.End));
			return paginatorPanel;
		}

		/// <summary>
		/// Any page switch goes through TryGetRating, so it follows the same cache rule as entering
		/// the scene.
		/// </summary>
		private void ChangeRatingPage(int pageNumber)
		{
			_currentPageNumber = pageNumber;
			TryGetRating();
		}

		private void TryGetRating()
		{
			// Binds the one shared underline image to the selected page button and recalculates
			// its bounds so it is drawn under that button.
			BindElement(_pageNumberButtons[_currentPageNumber], _strongPageNumberUnderline);
			_strongPageNumberUnderline.UpdateBounds(CurrentScreenHelper);
			// Clearing comes before filling, so any row that FillRating does not reach shows
			// placeholders.
			ClearRatingGrid();
			// A load happens only when the last load is more than UpdateDelay minutes old. For
			// example, a load at 10:00:00 blocks reloads until after 10:01:00. Both branches then
			// fill the grid from _battleResults.
			if (_lastRatingRequestTime.AddMinutes(UpdateDelay) < DateTime.UtcNow)
			{
				_lastRatingRequestTime = DateTime.UtcNow;
				_battleResults = _dataManager.LoadOrderedBattleResults();
				FillRating();
			}
			else
			{
				FillRating();
			}
		}

		private void FillRating()
		{
			// Covers the case where no load has happened yet.
			if (_battleResults == null)
			{
				return;
			}
			for (var row = 0; row < RowsCount; row++)
			{
				// Maps a visible row to a list index. For example, page 2, row 3 gives 2*10+3 =
				// 23, which is displayed as rank 24.
				var i = _currentPageNumber * RowsCount + row;
				if (i < _battleResults.Count)
				{
					_cells[row, Rank].UpdateCaption((i + 1).ToInvariantString(), CurrentScreenHelper);
					_cells[row, Glors].UpdateCaption(_battleResults[i].Glors.ToInvariantString(), CurrentScreenHelper);
					_cells[row, DifficultyLevel].UpdateCaption(_battleResults[i].DifficultyLevel.ToInvariantString(), CurrentScreenHelper);
					// BattleDuration is read as seconds. For example, 3725 becomes 01:02:05.
					_cells[row, BattleDuration].UpdateCaption(TimeSpan.FromSeconds(_battleResults[i].BattleDuration).ToString(@"hh\:mm\:ss"), CurrentScreenHelper);
					_cells[row, GraphoniumRefined].UpdateCaption(_battleResults[i].GraphoniumRefined.ToInvariantString(), CurrentScreenHelper);
					_cells[row, UnitsMobilized].UpdateCaption(_battleResults[i].UnitsMobilized.ToInvariantString(), CurrentScreenHelper);
					_cells[row, UnitsEliminated].UpdateCaption(_battleResults[i].UnitsEliminated.ToInvariantString(), CurrentScreenHelper);
					_cells[row, WinLose].UpdateCaption(_battleResults[i].IsWin ? CurrentLocalizer.GetString("SymbolWin") : CurrentLocalizer.GetString("SymbolLose"), CurrentScreenHelper);
				}
				else
				{
					// The list is in order, so once one index is past the end, every later row on
					// the page is too.
					break;
				}
			}
		}
	}
}
