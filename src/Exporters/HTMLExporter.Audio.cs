/*
 * Produces, as C# strings, outer JavaScript statements of the form B+="..." that append the
 * animation's sound code to a script string B, so generated text passes through two levels of
 * JavaScript quoting. AddAudioVarObjects declares one Details variable per used sound,
 * AddAudioObjects builds each sound's state object and registers it under its key, and
 * GetAudioFunctions emits the name lookup and the load, play, stop, pause and resume functions.
 * The plugin setting chooses one implementation at export; otherwise the outer script chooses
 * among three when it runs. LoadSound or its completion advances the shared LoaderIndex counter.
 */
using System;
using Drarevex.Core;
using Languages = Drarevex.Core.Languages;

namespace DalraNia.Exporters
{
	/// <summary>
	/// A class for exporting animations to the HTML5 elements. 
	/// This class creates HTML identifiers, names, etc.
	/// </summary>
	partial class HTMLExporter
	{
		/// <summary>
		/// Adds the audio implementation variables
		/// </summary>
		/// <param name="HED">HTMLExporterDetails defining output</param>
		/// <returns>A string containing the JavaScript code</returns>
		private static string AddAudioVarObjects(HTMLExporterDetails HED)
		{
			HCStringBuilder Code=new HCStringBuilder();
			
			foreach( var sound in HED.SoundsUsed)                
			{
				// One global declaration per sound, named from the key plus Details;
				// AddAudioObjects assigns it.
				Code.Append( "B+=\"var " + GetVariableName(sound.Key) + "Details;" + HED.ER + "\";" + HED.E );
			}
			
			return Code.ToString();
		}
		
		/// <summary>
		/// Adds the audio objects
		/// </summary>
		/// <param name="HED">HTMLExporterDetails defining output</param>
		/// <returns>A string containing the JavaScript code</returns>
		private static string AddAudioObjects(HTMLExporterDetails HED)
		{
			HCStringBuilder Code=new HCStringBuilder();
			
			foreach( var sound in HED.SoundsUsed)                
			{
				// Values compared by the generated Status callback, which LoadSound hands to
				// parent.newMedia.
				int PlayAudio=2;
				int CompletedAudio=4;
				
				if(HED.UsePlugins)
				{
					// Looping and resume are done in script: at status PlayAudio with a saved
					// Pause it seeks there in milliseconds (Pause 5 gives seekTo(5000)) and clears
					// it; at CompletedAudio with Loop on it plays again. Element stays null until
					// LoadSound.
					Code.Append( "B+=\"" + GetVariableName(sound.Key) + "Details=new function " + GetFunctionName("CreateA") + "(){this.Volume=100;this.OldLoop=false;this.Loop=false;this.Start=new Date();this.Pause=0;this.Element=null;this.Status=function(status){var Details=" + GetFunctionName("GetAudioObject") + "('" + sound.Key + "');if(status==" + PlayAudio + "&&Details.Pause>0){Details.Element.seekTo(Details.Pause*1000);Details.Pause=0;}else if(status==" + CompletedAudio + "&&Details.Loop){Details.Element.play();}};};" + HED.ER + "\";" + HED.E );
				}
				else
				{
					// Element is found by the id Sound_ plus the key; the C# \\\" emits \" in the
					// outer script, which is a plain quote inside B.
					Code.Append( "B+=\"" + GetVariableName(sound.Key) + "Details=new function " + GetFunctionName("CreateA") + "(){this.Volume=100;this.Position=0;this.Duration=0;this.Timer=0;this.Buffer=null;this.Source=null;this.Gain=null;this.Start=new Date();this.Pause=0;this.Element=" + GetFunctionName("GetElement") + "(\\\"Sound_" + sound.Key + "\\\");};" + HED.ER + "\";" + HED.E );
				}
				
				// Runs in both branches so GetAudioObject finds the object by the raw key every
				// Sound function receives.
				Code.Append( "B+=\"" + GetFunctionName("AddSoundObject") + "(\\\"" + sound.Key + "\\\"," + GetVariableName(sound.Key) + "Details);" + HED.ER + "\";" + HED.E );
			}
			
			return Code.ToString();
		}
		
		/// <summary>
		/// Adds the audio functions
		/// </summary>
		/// <param name="HED">HTMLExporterDetails defining output</param>
		/// <returns>A string containing the JavaScript code</returns>
		private static string GetAudioFunctions(HTMLExporterDetails HED)
		{
			HCStringBuilder Code=new HCStringBuilder();
			
			// Parallel arrays: AddSoundObject pushes to both so index i of one matches index i of
			// the other.
			Code.Append( "B+=\"var " + GetVariableName("AudioNames") + "=new Array();" + HED.ER + "\";" + HED.E );
			Code.Append( "B+=\"var " + GetVariableName("AudioObjects") + "=new Array();" + HED.ER + "\";" + HED.E );
			// Linear search: a duplicate name resolves to the first registered object, an unknown
			// one to null.
			Code.Append( "B+=\"function " + GetFunctionName("GetAudioObject") + "(Sound){var i=0;for(var i;i<" + GetVariableName("AudioNames") + ".length;i++){if(" + GetVariableName("AudioNames") + "[i]==Sound){return " + GetVariableName("AudioObjects") + "[i];}}return null;}" + HED.ER + "\";" + HED.E );
			Code.Append( "B+=\"function " + GetFunctionName("AddSoundObject") + "(Name,Details){" + GetVariableName("AudioNames") + ".push(Name);" + GetVariableName("AudioObjects") + ".push(Details);}" + HED.ER + "\";" + HED.E );
			
			if(HED.UsePlugins)
			{
				Code.Append( "B+=\"function " + GetFunctionName("LoadSound") + "(Sound,HasOgg,Url,OggUrl,Wait){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);if(Url==null){var SoundUrl=MF+'Sound_'+Sound+'.mp3';if(\"+Android+\">-1){var P=window.location.pathname;var S=P.lastIndexOf('/');P=P.substr( 0, S+1 );SoundUrl='file://'+P+SoundUrl;}Details.Element=parent.newMedia(SoundUrl,Details.Status);}else{Details.Element=parent.newMedia(Url,Details.Status);}" + GetVariableName("LoaderIndex") + "++;}" + HED.ER + "\";" + HED.E );
				Code.Append( "B+=\"function SoundPlay(Sound,Loop){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.Loop=Loop;Details.OldLoop=Loop;Details.Pause=0;Details.Start=new Date();Details.Element.seekTo(0);Details.Element.play();}" + HED.ER + "\";" + HED.E );
				Code.Append( "B+=\"function SoundStop(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.Loop=false;Details.OldLoop=false;Details.Element.stop();Details.Element.release();Details.Pause=0;}" + HED.ER + "\";" + HED.E );
				// Loop is cleared first so Status does not replay. Pause is elapsed seconds
				// wrapped into one pass: 25 s with a 10 s duration gives 25, 15, 5; the
				// positive-duration check skips wrapping when the duration is not positive.
				Code.Append( "B+=\"function SoundPause(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.OldLoop=Details.Loop;Details.Loop=false;Details.Element.stop();Details.Element.release();var End=new Date();Details.Pause=(End.getTime()-Details.Start.getTime())/1000;while(Details.Pause>Details.Element.getDuration()&&Details.Element.getDuration()>0){Details.Pause-=Details.Element.getDuration();}}" + HED.ER + "\";" + HED.E );
				// Start is back-dated by Pause so a later pause measures from the track start;
				// Pause stays set for Status to seek and clear on play.
				Code.Append( "B+=\"function SoundResume(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.Loop=Details.OldLoop;Details.Element.play();Details.Element.seekTo(Details.Pause*1000);Details.Start=new Date();Details.Start.setSeconds(Details.Start.getSeconds()-Details.Pause);}" + HED.ER + "\";" + HED.E );
			}
			else
			{
				string ErrorCode=null;
				
				if(HED.ShowErrors)
				{
					// With errors off ErrorCode stays null, which C# concatenates as empty. The
					// quote replacement yields \\' in the outer script and \' in B, an escaped
					// quote inside the alert literal.
					ErrorCode="var Urls='';if(Url!=null){Urls+=' mp3 Url '+Url;};if(OggUrl!=null){Urls+=' ogg Url '+OggUrl;};if(Urls==''){Urls+=' '+MF+'Sound_'+Sound+'.mp3';}alert('" + Languages.Lang.Get("ErrorLoadHTMLSound").Replace( "'", "\\\\'" ) + " '+Sound+':'+Urls);";
				}
				
				// Lines without B+= are outer script: the capability check runs while B is built,
				// and only the chosen branch reaches B.
				Code.Append( "if(HasWebAudio){" + HED.E );
				// After Wait milliseconds the sound counts as loaded even if nothing arrived,
				// after the alert when enabled. The function body continues on the next line.
				Code.Append( "B+=\"function " + GetFunctionName("LoadSound") + "(Sound,HasOgg,Url,OggUrl,Wait){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.Timer=window.setTimeout(function(){" + ErrorCode + GetFunctionName("SoundLoaded") + "(Sound)},Wait);" + HED.ER + "\";" + HED.E );
				// Decode failure has a null callback, leaving the timeout to report it.
				Code.Append( "B+=\"var r=new XMLHttpRequest();if(Url==null){r.open('GET',MF+'Sound_'+Sound+'.mp3',true);}else{r.open('GET',Url,true);}r.responseType='arraybuffer';r.onload=function(){" + GetVariableName("AudioContext") + ".decodeAudioData(r.response, function(buffer){" + GetFunctionName("SoundLoaded") + "(Sound);Details.Buffer=buffer;Details.Gain=" + GetVariableName("AudioContext") + ".createGain();}, null);};r.send();}" + HED.ER + "\";" + HED.E );
				// Timer starts at 0, so this acts only once LoadSound has set a timeout.
				Code.Append( "B+=\"function " + GetFunctionName("SoundLoaded") + "(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);if(Details.Timer>0){window.clearTimeout(Details.Timer);" + GetVariableName("LoaderIndex") + "++;}}" + HED.ER + "\";" + HED.E );
				// A Web Audio buffer source starts only once, so each play discards the old node
				// and wires a new one through Gain.
				Code.Append( "B+=\"function SoundPlay(Sound,Loop){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);if(Details.Source!=null){Details.Source.stop(0);};Details.Source=" + GetVariableName("AudioContext") + ".createBufferSource();Details.Source.buffer=Details.Buffer;Details.Source.connect(Details.Gain);Details.Gain.connect(" + GetVariableName("AudioContext") + ".destination);Details.Source.loop=Loop;Details.Source.start(0);Details.Pause=0;Details.Start=new Date();}" + HED.ER + "\";" + HED.E );
				Code.Append( "B+=\"function SoundStop(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);if(Details.Source!=null){Details.Source.stop(0);Details.Source=null;}Details.Pause=0;}" + HED.ER + "\";" + HED.E );
				// Same wrapping as the plugin pause, using the buffer duration in seconds.
				Code.Append( "B+=\"function SoundPause(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);if(Details.Source!=null){Details.Source.stop(0);Details.Source=null;}var End=new Date();Details.Pause=(End.getTime()-Details.Start.getTime())/1000;while(Details.Pause>Details.Buffer.duration&&Details.Buffer.duration>0){Details.Pause-=Details.Buffer.duration;}}" + HED.ER + "\";" + HED.E );
				// Loop comes from a live source, else false; start(0, Pause) begins at the saved
				// offset and Start is back-dated to match.
				Code.Append( "B+=\"function SoundResume(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);var Loop=false;if(Details.Source!=null){Loop=Details.Source.loop;Details.Source.stop(0);};Details.Source=" + GetVariableName("AudioContext") + ".createBufferSource();Details.Source.buffer=Details.Buffer;Details.Source.connect(Details.Gain);Details.Gain.connect(" + GetVariableName("AudioContext") + ".destination);Details.Source.loop=Loop;Details.Source.start(0,Details.Pause);Details.Start=new Date();Details.Start.setSeconds(Details.Start.getSeconds()-Details.Pause);Details.Pause=0;}" + HED.ER + "\";" + HED.E );
				Code.Append( "}else if(HasMp3Audio||HasOggAudio){" + HED.E );
				// One shared ended handler so removeEventListener matches what addEventListener
				// added; the try lets a failing rewind still reach play.
				Code.Append( "B+=\"var " + GetVariableName("AudioLoop") + "=function(){try{this.currentTime = 0;}catch(e){}this.play();};" + HED.ER + "\";" + HED.E );
				
				if(HasOggAudio)
				{
					// mp3 first; ogg only if the sound has one and the spliced-in HasOggAudio is
					// true. Load, error and timeout all end in SoundLoaded.
					Code.Append( "B+=\"function " + GetFunctionName("LoadSound") + "(Sound,HasOgg,Url,OggUrl,Wait){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.Timer=window.setTimeout(function(){" + ErrorCode + GetFunctionName("SoundLoaded") + "(Sound)},Wait);Details.Element.onloadeddata=function(){" + GetFunctionName("SoundLoaded") + "(Sound);};Details.Element.onerror=function(){" + ErrorCode + GetFunctionName("SoundLoaded") + "(Sound);};if(Url==null){if(\"+HasMp3Audio+\"){Details.Element.src=MF+'Sound_'+Sound+'.mp3';}else if(HasOgg&&\"+HasOggAudio+\"){Details.Element.src=MF+'Sound_'+Sound+'.ogg';}}else{if(\"+HasMp3Audio+\"){Details.Element.src=Url;}else if(HasOgg&&\"+HasOggAudio+\"){Details.Element.src=OggUrl;}}}" + HED.ER + "\";" + HED.E );
				}
				else
				{
					Code.Append( "B+=\"function " + GetFunctionName("LoadSound") + "(Sound,HasOgg,Url,OggUrl,Wait){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.Timer=window.setTimeout(function(){" + ErrorCode + GetFunctionName("SoundLoaded") + "(Sound)},Wait);Details.Element.onloadeddata=function(){" + GetFunctionName("SoundLoaded") + "(Sound);};Details.Element.onerror=function(){" + ErrorCode + GetFunctionName("SoundLoaded") + "(Sound);};if(Url==null){Details.Element.src=MF+'Sound_'+Sound+'.mp3';}else{Details.Element.src=Url;}}" + HED.ER + "\";" + HED.E );
				}
				
				Code.Append( "B+=\"function " + GetFunctionName("SoundLoaded") + "(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);if(Details.Timer>0){window.clearTimeout(Details.Timer);" + GetVariableName("LoaderIndex") + "++;}}" + HED.ER + "\";" + HED.E );
				// Without addEventListener looping falls back to the loop attribute; every play
				// rewinds to 0.
				Code.Append( "B+=\"function SoundPlay(Sound,Loop){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);if(Details.Element.addEventListener){if(Loop){Details.Element.addEventListener('ended', " + GetVariableName("AudioLoop") + ", false);}else{Details.Element.removeEventListener('ended', " + GetVariableName("AudioLoop") + ", false);}}else{Details.Element.setAttribute('loop',Loop.toString());}try{Details.Element.currentTime=0;}catch(e){}Details.Element.play();}" + HED.ER + "\";" + HED.E );
				// Stop does not rewind; the next SoundPlay does.
				Code.Append( "B+=\"function SoundStop(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);if(Details.Element.removeEventListener){Details.Element.removeEventListener('ended', " + GetVariableName("AudioLoop") + ", false);}Details.Element.pause();}" + HED.ER + "\";" + HED.E );
				// Pause and resume rely on the element keeping its own position.
				Code.Append( "B+=\"function SoundPause(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.Element.pause();}" + HED.ER + "\";" + HED.E );
				Code.Append( "B+=\"function SoundResume(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.Element.play();}" + HED.ER + "\";" + HED.E );
				Code.Append( "}else{" + HED.E );
				// The fallback gets pipe-separated JSMessage commands with errors swallowed and
				// counts as loaded after Wait/5, so 200 ms for Wait 1000, with no alert.
				Code.Append( "B+=\"function " + GetFunctionName("LoadSound") + "(Sound,HasOgg,Url,OggUrl,Wait){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);Details.Timer=window.setTimeout(function(){" + GetFunctionName("SoundLoaded") + "(Sound)},Wait/5);try{if(Url==null){Details.Element.JSMessage(\\\"Open|\\\"+MF+\\\"Sound_\\\"+Sound+\\\".mp3|false|false|false\\\");}else{Details.Element.JSMessage(\\\"Open|\\\"+Url+\\\"|false|false|false\\\");}}catch(err){}}" + HED.ER + "\";" + HED.E );
				Code.Append( "B+=\"function " + GetFunctionName("SoundLoaded") + "(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);if(Details.Timer>0){window.clearTimeout(Details.Timer);" + GetVariableName("LoaderIndex") + "++;}};" + HED.ER + "\";" + HED.E );
				Code.Append( "B+=\"function SoundPlay(Sound,Loop){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);try{Details.Element.JSMessage('Loop|'+Loop);Details.Element.JSMessage('Play');}catch(err){}}" + HED.ER + "\";" + HED.E );
				Code.Append( "B+=\"function SoundStop(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);try{Details.Element.JSMessage('Loop|false');Details.Element.JSMessage('Stop');}catch(err){}}" + HED.ER + "\";" + HED.E );
				Code.Append( "B+=\"function SoundPause(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);try{Details.Element.JSMessage('Pause');}catch(err){}}" + HED.ER + "\";" + HED.E );
				Code.Append( "B+=\"function SoundResume(Sound){var Details=" + GetFunctionName("GetAudioObject") + "(Sound);try{Details.Element.JSMessage('Resume');}catch(err){}}" + HED.ER + "\";" + HED.E );
				Code.Append( "}" + HED.E );
			}
			
			return Code.ToString();
		}
	}
}
