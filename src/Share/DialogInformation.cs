/*
 * Stores one dialog entry's index in the project, its subtitle text and an audio string, all set
 * once by the constructor. Private setters keep outside code from changing them after
 * construction.
 */
namespace Share
{
	public class DialogInformation
	{
		public DialogInformation(int dialogIndex, string dialogText, string dialogAudio)
			{
				dialogIndexInProject = dialogIndex;
				dialogSubtitleToDisplay = dialogText;
				dialogAudioToDisplay = dialogAudio;
				// The one audio argument fills both audio properties, so they start equal and
				// nothing in this class later sets them apart.
				dialogAudioToQueue = dialogAudio;
			}
		
		
			public int dialogIndexInProject
			{
				get
				{
					return _DialogIndexInProject;
				}
			
				// Only the constructor calls this setter, so the index stays fixed after creation.
				private set
				{
					_DialogIndexInProject = value;
				}
			}
		
			private int _DialogIndexInProject;
		
			public string dialogSubtitleToDisplay
			{
				get
				{
					return _DialogSubtitleToDisplay;
				}
			
				private set
				{
					_DialogSubtitleToDisplay = value;
				}
			}
		
			private string _DialogSubtitleToDisplay;
		
			public string dialogAudioToDisplay
			{
				get
				{
					return _DialogAudioToDisplay;
				}
			
				private set
				{
					_DialogAudioToDisplay = value;
				}
			}
			
			private string _DialogAudioToDisplay;

			public string dialogAudioToQueue
			{
				get
				{
					return _DialogAudioToQueue;
				}
				
				private set
				{
					_DialogAudioToQueue = value;
				}
			}
		
			private string _DialogAudioToQueue;
		
			
	}
}
