/*
 * Immutable record of one help chapter: its ID, a single-language title and its content text.
 */
using UnityEngine;

public class HelpInfo 
{
	public HelpInfo(int iChapterID, string iTitle, string iContent){
		chapterID = iChapterID;
		title = iTitle;
		content = iContent;
	}
	
	public int chapterID { get; private set; }
	public string title { get; private set; }
	public string content { get; private set; }
}
