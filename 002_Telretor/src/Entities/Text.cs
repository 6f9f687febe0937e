/*
 * Shows a string on a UI Text and a TextMesh on the same object, whichever are attached, and fills
 * numbered placeholders in a stored template. SetData always starts from the saved template, so
 * repeated calls never compound.
 */
using UnityEngine;
using UObject = UnityEngine.Object;
using UText = UnityEngine.UI.Text;

namespace Telretor.Entities
{
	public class Text : Node
	{
		[Header("Text parameters")]
		[TextArea]
		public string parameter;

		public virtual void SetValue(string value)
		{
			if (GetComponent<UText>())
			{
				GetComponent<UText>().text = value;
			}
			if (GetComponent<TextMesh>())
			{
				GetComponent<TextMesh>().text = value;
			}
		}

		public virtual string GetValue()
		{
			// When both components exist, the UI Text value wins. With neither, the result is an
			// empty string.
			if (GetComponent<UText>())
			{
				return GetComponent<UText>().text;
			}
			if (GetComponent<TextMesh>())
			{
				return GetComponent<TextMesh>().text;
			}

			return "";
		}

		public virtual void SetText(string parameter)
		{
			SetValue(this.parameter = parameter);
		}

		public virtual string GetText()
		{
			return GetValue();
		}

		public void SetData(params int[] parameters)
		{
			string text = parameter;

			// {0} takes parameters[0]: the template "Score {0}/{1}" with 3 and 10 becomes "Score
			// 3/10". Placeholders without a value stay as written.
			for (int i = 1; i < parameters.Length + 1; i++)
				text = text.Replace("{" + (i - 1) + "}", parameters[i - 1].ToString());

			SetValue(text);
		}
		public void SetData(params string[] parameters)
		{
			string text = parameter;

			for (int i = 1; i < parameters.Length + 1; i++)
				text = text.Replace("{" + (i - 1) + "}", parameters[i - 1]);

			SetValue(text);
		}
	}
}
