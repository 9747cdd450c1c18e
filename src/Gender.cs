/*
 * Supplies a shared list of three gender choices, each pairing display text with an integer Id.
 */
using System.Collections.Generic;

namespace GarbeRo
{
	public class Gender
	{
		static List<Gender> _allCheeses;

		public string gender { get; set; }

		public int Id { get; set; }

		public static List<Gender> All
		{
			get
			{
				// Built once on first read; later reads return that same list.
				if (_allCheeses == null)
				{
					_allCheeses = new List<Gender>
					{
						new Gender { gender = "Rather not say", Id = -1 },
						new Gender { gender = "Male", Id = 1 },
						new Gender { gender = "Female", Id = 0 },
					};
				}

				return _allCheeses;
			}
		}
	}
}
