/*
 * Converts GridExAddColumn collections between a dictionary and an array in both directions.
 * Array-building can skip columns whose Key is in an exempt list. The helpers are static and share
 * no state.
 */
using System;
using System.Collections.Generic;

namespace garsaTra.Common
{
	public class GridExAddColumns
	{
		//
		// Static Methods
		//
		public static GridExAddColumn[] ConvertListToArray(Dictionary<string, GridExAddColumn> Dict)
		{
			GridExAddColumn[] Cols = new GridExAddColumn[Dict.Count];

			int i = 0;
			foreach (GridExAddColumn col in Dict.Values)
			{
				Cols[i++] = col;
			}

			return Cols;
		}
		public static GridExAddColumn[] ConvertListToArray(Dictionary<string, GridExAddColumn> Dict, string[] ExemptListValue)
		{
			// The result is sized first by subtracting one for each exempt value found among the
			// dictionary keys. For example, 5 entries with exempt {"A","B"}, where only "A" is a
			// key, give an array of 4.
			int k = Dict.Count;
			int j=0;
			for (j=0;j<ExemptListValue.Length;j++)
			{
				if (Dict.ContainsKey(ExemptListValue[j].ToString())) {k--;}
			}

			GridExAddColumn[] Cols = new GridExAddColumn[k];

			int i = 0;
			foreach (GridExAddColumn col in Dict.Values)
			{
				bool Exempt = false;
				for (j=0;j<ExemptListValue.Length;j++)
				{
					if (col.Key==ExemptListValue[j])
					{
						Exempt=true;
					}
				}
				if (!Exempt) {Cols[i++] = col;}
			}

			return Cols;
		}
        public static Dictionary<string, GridExAddColumn> ConvertArrayToList(GridExAddColumn[] Array)
        {
            Dictionary<string, GridExAddColumn> list = new Dictionary<string, GridExAddColumn>();
            
            foreach (GridExAddColumn col in Array)
            {
                // The dictionary is keyed by each column's Key, so a duplicate Key in the array
                // makes Dictionary.Add throw ArgumentException.
                list.Add(col.Key, col);
            }

            return list;
        }
        //
        // Constructors
        //
        public GridExAddColumns()
		{
		}
	}
}
