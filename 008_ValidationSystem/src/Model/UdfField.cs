/*
 * Carries an include flag, an alias and a description, each fixed by the constructor and read-only
 * afterwards.
 */
namespace ValidationSystem.Model
{
	public class UdfField
	{
		public	bool	Include				{	get;	private set;	}
		public	string	Alias				{	get;	private set;	}
		public	string	Description			{	get;	private set;	}

		public UdfField(bool include, string alias, string description)
		{
			Include	=	include;
			Alias	=	alias;
			Description	=	description;
		}
	}
}
