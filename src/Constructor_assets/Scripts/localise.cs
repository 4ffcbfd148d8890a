/*
 * Holds one pair of string tables per language and, in Start, chooses the pair the UI reads
 * through language and units_names. English is the default. Russian replaces it only when need_rus
 * is set and the system language is Russian. Chinese replaces it for any of the three Chinese
 * system languages, and because that check runs last it wins. Entries 19 and 20 of each chosen
 * table get multi-line help text built with Environment.NewLine.
 */
using UnityEngine;
using System;

public class localise : MonoBehaviour {
	public string[] language;
	public string[] units_names;
	public string[] Russian;
	public string[] Russian_units;
	public string[] English;
	public string[] English_units;
	public string[] Chinese;
	public string[] Chinese_units;
	public bool need_rus;
	// Use this for initialization
	void Start () {
		// English must have at least 21 entries, or these assignments throw.
		English[19] = "In order for create a unit" + Environment.NewLine + "1. Select it from the list by clicking on it." + Environment.NewLine + "2. Click on the desired anchor, will preview the unit."+ Environment.NewLine + "3. Click to create";
		English[20] = "To remove the block." + Environment.NewLine + "1. Go to erasing mode by pressing the Erasing button" + Environment.NewLine + "2. Click the unit you selected, unit painted in red color." + Environment.NewLine + "3. Click Erase";
		// This assigns array references, so language and English then name the same array.
		language = English;
		units_names = English_units;
		if (need_rus && Application.systemLanguage == SystemLanguage.Russian) {
			Russian[19] = "Для того чтобы создать блок." + Environment.NewLine + "1. Выберете его из списка нажав на него." + Environment.NewLine + "2. Нажмите на нужный вам якорь, появится силуэт блока."+ Environment.NewLine + "3. Нажмите кнопку создать";
			Russian[20] = "Для того чтобы удалить блок." + Environment.NewLine + "1. Перейдите в режим удаления, нажав на кнопку Удаление" + Environment.NewLine + "2. Нажмите на нужный вам блок, блок окрасится в красный цвет."+ Environment.NewLine + "3. Нажмите кнопку Убрать";
			language = Russian;
			units_names = Russian_units;
		}
		if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional) {
			Chinese[19] = "为了创建一个单元." + Environment.NewLine + "1.在列表中点击选择." + Environment.NewLine + "2.点击需要的部分，可以预览该单元"+ Environment.NewLine + "3.点击创建";
			Chinese[20] = "删除模块" + Environment.NewLine + "1、按清除按钮，进入清除模式" + Environment.NewLine + "2、点击你选择的单位，它会变成红色"+ Environment.NewLine + "3、点击清除";
			language = Chinese;
			units_names = Chinese_units;
		}
	}

	void Update () {
	
	}
	
}
