/*
 * Turns each Visual Basic file named on the command line into an HTML file of the same name with
 * the extension .html, with every token coloured. Main resolves each path and calls OpenFiles,
 * which sets the shared static reader and writer. Process then reads them one line at a time, and
 * Main closes them afterwards, so the three calls must run in that order for each file. CodeLine
 * splits a line into tokens, holds one colour per token and renders the coloured tokens as spans.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Diagnostics;


namespace Talvono
{ /// <summary> 
  /// Converts Visual Basic source files into colour-highlighted HTML.
  /// </summary> 
	class SourceHighlighter
	{ 
	
		#region Vars

		static StreamReader rCode;
		static StreamWriter wHTML;

		#endregion

		[STAThread] 
		static void Main(string[] args)
		{
			System.Diagnostics.Trace.Listeners.Clear();
			System.Diagnostics.Debug.Listeners.Clear();
			System.Diagnostics.Debug.Listeners.Add(new TextWriterTraceListener(System.Console.Out));

			reserved.Add("If");
			reserved.Add("Then");
			reserved.Add("For");
			reserved.Add("Next");
			reserved.Add("Select");
			reserved.Add("Case");
			reserved.Add("Do");
			reserved.Add("Loop");
			reserved.Add("With");
			reserved.Add("End");
			reserved.Add("Sub");
			reserved.Add("Function");
			reserved.Add("Private");
			reserved.Add("Public");
			reserved.Add("Else");
			reserved.Add("Try");
			reserved.Add("Catch");
			reserved.Add("Is");
			reserved.Add("Dim");
			reserved.Add("Const");
			reserved.Add("Nothing");
			reserved.Add("True");
			reserved.Add("False");
			reserved.Add("New");
			reserved.Add("Return");
			reserved.Add("Not");
			reserved.Add("As");
			reserved.Add("While");
			reserved.Add("Until");
			reserved.Add("Integer");
			reserved.Add("Date");
			

			string commandline=Environment.CommandLine;

			Debug.WriteLine("Commandline:"+commandline);

			int qpos;
			
			
			foreach(string fn in args)
			{
				// Keeps only the text after the first double quote found at or after index 4 and
				// removes any remaining quotes; if there is no such quote, qpos is -1 and
				// Remove(0,0) keeps the whole argument.
				qpos=fn.IndexOf((char)34,4);
				commandline=fn.Remove(0,qpos+1);
				commandline=commandline.Replace(((char)34).ToString(),string.Empty).Trim();
				// A path that does not exist is skipped, and no HTML file is written for it.
				if(!OpenFiles(commandline))
					continue;
				Process();
				wHTML.Close();
				rCode.Close();
			}
		}

		static bool OpenFiles(string Path)
		{
			if(File.Exists(Path))
			{
				FileStream f=File.Open(Path,FileMode.OpenOrCreate,FileAccess.Read,FileShare.Read);
				rCode=new StreamReader(f,Encoding.GetEncoding(1252));
				FileStream f2;
				string HTMLname=System.IO.Path.ChangeExtension(Path,".html");
				// Any older HTML output is deleted and created again, so each run replaces it;
				// both files use code page 1252.
				File.Delete(HTMLname);
				f2=File.Open(HTMLname,FileMode.Create,FileAccess.Write,FileShare.None);
				wHTML=new StreamWriter(f2,Encoding.GetEncoding(1252));
				return true;
			}
			return false;
		}

		static void Process()
		{
			wHTML.WriteLine("<html>");
			wHTML.WriteLine("<body>");
			wHTML.WriteLine("<pre>");
			
			string Line;
			while((Line=rCode.ReadLine())!=null)
			{
				bool inQuote=false;
				bool inComment=false;
				
				Console.WriteLine(Line);
				
				CodeLine cl=new CodeLine();
				cl.fromString(Line);
				
				//Qoutes and Comments
				for(int i=0;i<=cl.Words.GetUpperBound(0);i++)
				{
					// fromString puts a break before every double quote, so an opening quote
					// starts a token and turns inQuote on; the next token that starts with a quote
					// turns it off and is not itself marked.
					if(cl.Words[i].StartsWith(((char)34).ToString()))
						inQuote= !inQuote;
					
					if(inQuote)
						cl.InQ[i]=true;
					else if(cl.Words[i].StartsWith("'"))
						inComment=true;

					if(inComment)
						cl.InC[i]=true;
				}

				//Reserved
				for(int i=0;i<=cl.Words.GetUpperBound(0);i++)
					if(cl.InC[i])
					{
						cl.red[i]=51;
						cl.green[i]=153;
						cl.blue[i]=51;
					}
					else if(!cl.InQ[i])
					{
						// Tokens keep their leading space, as in "Dim x" giving "Dim", " x" and "
						// ", so they are trimmed before lookup; the reserved check is case
						// sensitive.
						string Word=cl.Words[i].Trim();
						if(Word.Length>0)
						{					
							if(reserved.Contains(Word))
								cl.blue[i]=0xFF;

							//datentypen und so
							try
							{
								string typeStr;
								if(Word.StartsWith("System."))
									typeStr=Word;
								else
									typeStr="System."+Word;

								// If the word names a System type, such as "String" giving
								// "System.String", the purple set here replaces the reserved blue;
								// any lookup failure leaves the colour as it was.
								Type.GetType(typeStr,true,true); //ggf im falschen Namensraum
								cl.red[i]=0x99;
								cl.green[i]=0x00;
								cl.blue[i]=0xCC;
							}
							catch(Exception)
							{
							}
						}
					}
				
				wHTML.Write(cl.toHTML());
				
				
				Line=Line.Trim();
				if(Line.StartsWith("End Su"))
					wHTML.Write("<HR>");
				if(Line.StartsWith("End F"))
					wHTML.Write("<HR>");
				if(Line.StartsWith("End C"))
					wHTML.Write("<HR>");
				if(Line.StartsWith("End P"))
					wHTML.Write("<HR>");
	
				wHTML.WriteLine();
			}

			wHTML.WriteLine("</pre>");
			wHTML.WriteLine("</body>");
			wHTML.WriteLine("</html>");

		}
		#region CodeLine

		class CodeLine
		{
			public string[] Words;
			public bool[] InQ,InC;
			public int[] red,green,blue;
		
			public void fromString(string Line)
			{
				// The added space ends the line with a break; each separator character starts a
				// new token, so a line that begins with one yields an empty first token.
				Line=Line+" ";
				Line=Line.Replace(" ","\x0 ");
				Line=Line.Replace("'","\x0'");
				Line=Line.Replace(",","\x0,");
				Line=Line.Replace("/","\x0/");
				Line=Line.Replace("(","\x0(");
				Line=Line.Replace(")","\x0)");
				Line=Line.Replace(Q,"\x0"+(Q));
				Words=Line.Split('\x0');
				InQ=(bool[])Array.CreateInstance(typeof(bool),Words.GetUpperBound(0)+1);
				InC=(bool[])Array.CreateInstance(typeof(bool),Words.GetUpperBound(0)+1);
				red=(int[])Array.CreateInstance(typeof(int),Words.GetUpperBound(0)+1);
				green=(int[])Array.CreateInstance(typeof(int),Words.GetUpperBound(0)+1);
				blue=(int[])Array.CreateInstance(typeof(int),Words.GetUpperBound(0)+1);
			}

			string Q=((char)34).ToString();
			public string toHTML()
			{
				StringBuilder retStr=new StringBuilder();

				int lastCol=0,curCol=0;
				bool InSpan=false;
				
				for(int i=0;i<=Words.GetUpperBound(0);i++)
				{
					// Packs the three channels into one int, so that a run of tokens with the same
					// colour shares one span.
					curCol=red[i]+(green[i]*256)+(blue[i]*256*256);
					// lastCol starts at 0, so leading black tokens are written without a span; a
					// later return to black opens an explicit rgb(0,0,0) span.
					if(curCol != lastCol)
					{
						lastCol=curCol;
						if(InSpan)
							retStr.Append("</span>");
						InSpan=true;
						retStr.Append("<span style='color: rgb(");
						retStr.Append(red[i].ToString()); retStr.Append(",");
						retStr.Append(green[i].ToString()); retStr.Append(",");
						retStr.Append(blue[i].ToString()); retStr.Append(")'>");

						AppendEncoded(retStr,Words[i]);
					}
					else
						AppendEncoded(retStr,Words[i]);
				}
				if(InSpan)
					retStr.Append("</span>");
				return retStr.ToString();
			}

			private static void AppendEncoded(StringBuilder sb,string text)
			{
				foreach(char c in text)
				{
					switch(c)
					{
						case '&': sb.Append("&amp;"); break;
						case '<': sb.Append("&lt;"); break;
						case '>': sb.Append("&gt;"); break;
						case '"': sb.Append("&quot;"); break;
						default: sb.Append(c); break;
					}
				}
			}
		}
		#endregion
		

		/// <summary>
		/// The static initializer fills this before Main runs, so the Add calls in Main can use it.
		/// </summary>
		private static ArrayList reserved=new ArrayList();
		
	}
 

}
