/*
 * Checks that interface texts follow the current UI culture. Each run sets a culture, then starts
 * a fresh constructing game and opens the same text objects. The texts are compared with English,
 * Russian or Chinese strings.
 */
using System.Globalization;
using Xunit;

public class languages_test {
	// The help shown while looking around (help_localise) and the message of an empty load list (ocal_localisatorl).
	static game start_in (string culture){
		// The culture is set before the game is built, so the texts are chosen under it when the
		// game starts.
		CultureInfo.CurrentUICulture = new CultureInfo (culture);
		game g = game.constructing ();
		// The two RecenterCamera presses are separated by a wait, and Load comes last so its
		// message is still on screen when the texts are read.
		g.run ("press orbit/camera RecenterCamera", "wait 0.2", "press orbit/camera RecenterCamera", "press orbit/camera OpemMenu", "press orbit/camera Load", "wait 0.2");
		return g;
	}

	[Fact]
	public void english_by_default_and_russian_or_chinese_under_those_cultures (){
		using (game g = start_in ("en-US")) {
			Assert.Equal ("What's new:\ncontrol buttons of your own", g.text ("GUI/wats_new/Text"));
			Assert.Equal ("Wood block", g.text ("GUI/constructor/elements/woods/buttons/button_example(Clone)/Text"));
			Assert.Equal ("Click a part to look at it", g.text ("GUI/recenter_help/Text"));
			Assert.Equal ("There are no saves yet", g.text ("GUI/mes/Text"));
		}
		using (game g = start_in ("ru-RU")) {
			Assert.Equal ("Что нового:\nсвои кнопки управления", g.text ("GUI/wats_new/Text"));
			Assert.Equal ("Деревянный блок", g.text ("GUI/constructor/elements/woods/buttons/button_example(Clone)/Text"));
			Assert.Equal ("Нажмите на деталь, чтобы приблизить её", g.text ("GUI/recenter_help/Text"));
			Assert.Equal ("Сохранений пока нет", g.text ("GUI/mes/Text"));
		}
		// The Chinese run checks three texts and leaves out the recenter help.
		using (game g = start_in ("zh-CN")) {
			Assert.Equal ("新内容：\n自定义控制按钮", g.text ("GUI/wats_new/Text"));
			Assert.Equal ("木块", g.text ("GUI/constructor/elements/woods/buttons/button_example(Clone)/Text"));
			Assert.Equal ("还没有存档", g.text ("GUI/mes/Text"));
		}
		// CurrentUICulture belongs to the thread, so it is set back to invariant to keep the last
		// culture out of later tests.
		CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
	}
}
