/*
 * Layout data for one form: its form type, main and last tab identifiers, a table name, a left
 * start position, static text and item widths, and the height from the window top to the bottom of
 * the tab area, all fixed by the constructor.
 */
namespace ValidationSystem.Model
{
	public class WindowData
	{
		public	string	FormType						{	get;	private set;	}
		public	string	MainTabUid						{	get;	private set;	}
		public	string	LastTabUid						{	get;	private set;	}
		public	string	Table							{	get;	private set;	}
		public	int		StartLeft						{	get;	private set;	}
		public	int		StaticTextWidth					{	get;	private set;	}
		public	int		ItemWidth						{	get;	private set;	}
		public	int		HeightFromTopOfWindowToBottomOfTabArea			{	get;	private set;	}

		public WindowData(string formType, string mainTabUid, string lastTabUid, string table, int startLeft, int staticTextWidth, int itemWidth, int heightFromTopOfWindowToBottomOfTabArea)
		{
			FormType	=	formType;
			MainTabUid	=	mainTabUid;
			Table		=	table;
			StartLeft	=	startLeft;
			StaticTextWidth = staticTextWidth;
			ItemWidth	=	itemWidth;
			HeightFromTopOfWindowToBottomOfTabArea		=	heightFromTopOfWindowToBottomOfTabArea;
			LastTabUid	=	lastTabUid;
		}
	}
}
