/*
 * Unit tests for the web control helpers, each building its objects in memory and checking exact
 * results. They cover image tag and client-side event script rendering, a nullable double
 * converter reached through TypeDescriptor, crossed orientations and list item sorting. The string
 * checks are exact, so any change to spacing, attribute order or function naming in the rendering
 * code fails here.
 */
using System.ComponentModel;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using VelroRio.Drawing;
using VelroRio.TypeEditors;
using VelroRio.TypeEditors.ClientSideEvents;
using VelroRio.Web.Controls;
using Xunit;

namespace Tests.VelroRio
{
	public class ControlTests
	{
		[Fact]
		public void ImageTagRendersItsAttributesAtDesignTime()
		{
			// With no owning control, the "~/" path resolves against the current directory, as the
			// expected src shows. Empty units render as 0, and pixel units drop the px suffix.
			ImageTag tag = new ImageTag(null, "~/img/a.gif", "say \"hi\" & go", ImageAlign.Left, Unit.Pixel(10), Unit.Percentage(50), Unit.Empty, Unit.Pixel(2), Unit.Empty);
			tag.CssClass = "pic";
			tag.AddAttribute("id", "i1");
			// An attribute with an empty value is left out, so title never appears in the output.
			tag.AddAttribute("title", "");

			StringWriter output = new StringWriter();
			tag.Render(new HtmlTextWriter(output));

			Assert.Equal("<img src=\"" + Path.Combine(Directory.GetCurrentDirectory(), "img", "a.gif") + "\" align=\"Left\" alt=\"say &quot;hi&quot; &amp; go\" border=\"0\" width=\"10\" height=\"50%\" hspace=\"2\" vspace=\"0\" class=\"pic\" id=\"i1\" />", output.ToString());
			// An absolute URL passes through ResolveUrl unchanged even with no control.
			Assert.Equal("http://x/b.gif", ADControl.ResolveUrl(null, "http://x/b.gif"));
		}

		[Fact]
		public void ClientEventScriptsAreBuilt()
		{
			Label label = new Label { ID = "tip1" };
			ClientSideEventCollection events = new ClientSideEventCollection(label);
			// A fresh collection defines no event, and an undefined event yields an empty
			// execution script.
			Assert.False(events.IsDefined);
			Assert.Equal("", events.onChange.GetFunctionExecutionScript());

			events.onClick.Text = "return args.ClientID != '</script>';";
			// $CLIENTID$ in the handler start is replaced by the control's ClientID, and the start
			// is joined to the call with "; ".
			events.onClick.ExecutionScripts.HandlerStart = "var id = '$CLIENTID$'";
			ClientSideEvent click = events.onClick;

			// The name is alp_, the control's type name, the event name and the ClientID, joined
			// by underscores.
			Assert.Equal("alp_Label_onClick_tip1", click.FunctionName);
			Assert.Equal("var id = 'tip1'; if (alp_Label_onClick_tip1(event, {ClientID : 'tip1', UniqueID: 'tip1'}) == false) {return false;};", click.GetFunctionExecutionScript());
			// The handler text goes into the function body as written; only EncodeForScript
			// escapes quotes, backslashes, line breaks and closing script tags.
			Assert.Equal("\r\n function alp_Label_onClick_tip1(event, args) {\r\nreturn args.ClientID != '</script>';\r\n}", click.GetFunctionText());
			Assert.Equal("x(\\\"a\\\\b\\n<\\/script>\\')", global::VelroRio.Text.TextUtil.EncodeForScript("x(\"a\\b\n</script>')"));
			Assert.StartsWith("<script type=\"text/javascript\">\r\n", events.GetScriptBlock());
			Assert.Contains(click.GetFunctionText(), events.GetScriptBlock());

			StringWriter output = new StringWriter();
			events.onBeforeChange.Text = "a();";
			events.WriteAllUnrenderdAttribues(new HtmlTextWriter(output));
			// With no handler start, the attribute begins with "; ". The expected output holds
			// onBeforeChange alone, so onClick is not part of what this writes.
			Assert.Equal(" onBeforeChange=\"; if (alp_Label_onBeforeChange_tip1(event, {ClientID : 'tip1', UniqueID: 'tip1'}) == false) {return false;};\"", output.ToString());
		}

		public class Settings
		{
			/// <summary>
			/// This attribute is how TypeDescriptor finds the converter for Ratio.
			/// </summary>
			[TypeConverter(typeof(NullableDoubleConverter))]
			public double? Ratio { get; set; }
		}

		[Fact]
		public void NullableDoubleConvertsThroughTypeDescriptor()
		{
			TypeConverter converter = TypeDescriptor.GetProperties(typeof(Settings))["Ratio"].Converter;
			Assert.IsType<NullableDoubleConverter>(converter);
			Assert.Null(converter.ConvertFromInvariantString(""));
			Assert.Null(converter.ConvertFrom(null));
			Assert.Equal(1.5, converter.ConvertFromInvariantString("1.5"));
			// Parsing follows the culture passed in, so the comma is the decimal separator here.
			Assert.Equal(2.5, converter.ConvertFromString(null, new System.Globalization.CultureInfo("de-DE"), "2,5"));
			Assert.Equal("0.1", converter.ConvertToInvariantString(0.1));
			Assert.Throws<System.FormatException>(() => converter.ConvertFromInvariantString("abc"));
		}

		[Fact]
		public void OrientationsCross()
		{
			// Up and Top are distinct values: Up crosses to Bottom, and Bottom crosses to Top.
			Assert.Equal(AdvOrientation.Bottom, EnumUtil.GetCrossedOrientation(AdvOrientation.Up));
			Assert.Equal(AdvOrientation.Right, EnumUtil.GetCrossedOrientation(AdvOrientation.Left));
			Assert.Equal(AdvOrientation.Left, EnumUtil.GetCrossedOrientation(AdvOrientation.Right));
			Assert.Equal(AdvOrientation.Top, EnumUtil.GetCrossedOrientation(AdvOrientation.Bottom));
			Assert.True(EnumUtil.IsVerticalOrientation(AdvOrientation.Left));
			Assert.False(EnumUtil.IsVerticalOrientation(AdvOrientation.Up));
		}

		[Fact]
		public void ListItemsSortByTextKeepingValuesAndSelection()
		{
			DropDownList list = new DropDownList();
			list.Items.Add(new ListItem("beta", "2"));
			list.Items.Add(new ListItem("Alpha", "1") { Selected = true });
			list.Items.Add(new ListItem("gamma", "3"));

			global::VelroRio.Web.Controls.ListControl.SortItems(list);

			Assert.Equal(new[] { "Alpha", "beta", "gamma" }, new[] { list.Items[0].Text, list.Items[1].Text, list.Items[2].Text });
			// Sorting reorders the items by text, and each item keeps its value and selected
			// state.
			Assert.Equal("1", list.SelectedValue);
		}
	}
}
