using System;
namespace com.dalreTia.message
{
	//********************************************
	//Class Name: 	TemporaryDestination
	//Synopsis:	This Class provides
	//		a temporary destination for Adaptive MQ
	//********************************************
	public sealed class TemporaryDestination : BaseDestination
	{
		//********************************************************
		// C O N S T R U C T O R ####################################
		//Method Name: 	TemporaryDestination
		//Synopsis:	This method is constructor class
		//********************************************************
		public TemporaryDestination(string str, int iConnID, int sessionID, int tmpID)
		{
			// No separator is added after the prefix. For example, "T" with 3, 7 and 12 gives
			// "T3.7.12".
			setName(str + iConnID + "." + sessionID + "." + tmpID);
			// Marks this destination as temporary with type code 2.
			Type = TEMP;
		}// C O N S T R U C T O R #######################################
	}//E N D O F  C L A S S ###########################################
}//E N D O F  N A M E S P A C E ######################################
