/*
 * Plain data holders for a list display: ListHeader gives a column its caption and width, and
 * ListItem holds one row's cell texts and colors. The ListItem constructors that take values turn
 * each one into text with ToString, keeping the order.
 */
using System.Drawing;
using System.Collections.Generic;

namespace DradeZa.Controls
{
	public class ListHeader
	{
		public string Name = "";
		public int Width = 10;

		public ListHeader()
		{

		}

		public ListHeader(string name, int width)
		{
			Name = name;
			Width = width;
		}
	}

	public class ListItem
	{
		public List<string> Values = new List<string>();
		public Color BackColor = Color.White;
		public Color ForeColor = Color.Black;

		public ListItem()
		{

		}

		/// <summary>
		/// Each value becomes one cell string in the same order; a null entry throws
		/// NullReferenceException, and the default colors stay white back and black text unless
		/// given.
		/// </summary>
		public ListItem(List<object> values)
		{
			Values = new List<string>();
			foreach (object value in values)
				Values.Add(value.ToString());
		}

		public ListItem(List<object> values, Color foreColor)
		{
			Values = new List<string>();
			foreach (object value in values)
				Values.Add(value.ToString());
			ForeColor = foreColor;
		}

		public ListItem(List<object> values, Color backColor, Color foreColor)
		{
			Values = new List<string>();
			foreach (object value in values)
				Values.Add(value.ToString());
			BackColor = backColor;
			ForeColor = foreColor;
		}
	}
}
