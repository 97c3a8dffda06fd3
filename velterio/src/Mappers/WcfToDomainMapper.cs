/*
 * Converts between the service contract and the domain model: accounts in both directions, the
 * update list into an AvailableUpdates object, and a domain result file into a service
 * Result_File. File conversion runs in two passes. First, MapFileToWcf builds the section tree
 * through MapSubSectionsToWcf, MapSubfileToWcf, MapDataSectionToWcf and MapAnswerToWcf. Then
 * SetChildData walks the finished tree to fill in the author, file and parent section ids that
 * those builders leave unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using velterio.Common;
using sysaVia.Authentication;
using sysaVia.Files;
using PSWCF27;
using Account = sysaVia.Authentication.Account;
using File = sysaVia.Files.File;

namespace velterio.Mappers
{
	public class WcfToDomainMapper
	{
		/// <summary>
		/// Arguments go to the Account constructor by position, so their order has to match its
		/// parameter list. Where two neighbouring parameters share a type, swapping them would
		/// still compile.
		/// </summary>
		public Account MapWcfAccount( PSWCF27.Account wcfAccount )
		{
			var result = new Account( wcfAccount.Account_Id,
				wcfAccount.Business_Id,
				wcfAccount.CFG,
				wcfAccount.Data_Bag,
				wcfAccount.Device_Id,
				wcfAccount.Device_Key,
				wcfAccount.Email,
				wcfAccount.Manager_Id,
				wcfAccount.Mobile,
				wcfAccount.Office_Id,
				wcfAccount.Photo,
				wcfAccount.Preferred_Name,
				wcfAccount.Role_Id,
				wcfAccount.Status_Id,
				wcfAccount.User_Login,
				wcfAccount.User_Password);

			return result;
		}

		/// <summary>
		/// Reverses MapWcfAccount, with the domain Id becoming Account_Id.
		/// </summary>
		internal PSWCF27.Account MapAccountToWcf( Account account )
		{
			var result = new PSWCF27.Account
						 {
							 Account_Id = account.Id,
							 Business_Id = account.Business_Id,
							 CFG = account.CFG,
							 Data_Bag = account.Data_Bag,
							 Device_Id = account.Device_Id,
							 Device_Key = account.Device_Key,
							 Email = account.Email,
							 Manager_Id = account.Manager_Id,
							 Mobile = account.Mobile,
							 Office_Id = account.Office_Id,
							 Photo = account.Photo,
							 Preferred_Name = account.Preferred_Name,
							 Role_Id = account.Role_Id,
							 Status_Id = account.Status_Id,
							 User_Login = account.User_Login,
							 User_Password = account.User_Password
						 };

			return result;
		}

		/// <summary>
		/// All seven keys must be present, because the dictionary indexer throws
		/// KeyNotFoundException for any missing type. The values are passed in a fixed order that
		/// has to match the AvailableUpdates constructor.
		/// </summary>
		public AvailableUpdates MapUpdatesToDomain( Dictionary<Type, IEnumerable<int>> availableUpdates )
		{
			var result = new AvailableUpdates( availableUpdates[ typeof( PSWCF27.Form_Definition ) ],
				availableUpdates[ typeof( PSWCF27.Form_Catalog ) ],
				availableUpdates[ typeof( PSWCF27.Option_List ) ],
				availableUpdates[ typeof( PSWCF27.Asset ) ],
				availableUpdates[ typeof( PSWCF27.Business ) ],
				availableUpdates[ typeof( PSWCF27.Job ) ],
				availableUpdates[ typeof( PSWCF27.Project ) ] );

			return result;
		}

		/// <summary>
		/// A locked file is sent with the Locked status, and any other file is sent as Enabled.
		/// </summary>
		public PSWCF27.Result_File MapFileToWcf( File file )
		{
			var wcfFile = new PSWCF27.Result_File
						  {
							  Author_Id = file.AuthorId,
							  Client_Data_File_Id = file.Id,
							  Data_File_Id = file.ServerId,
							  File_Name = file.FileName,
							  Form_Id = file.FormId,
							  GEO = file.GEO,
							  Sections = MapSubSectionsToWcf( file ),
							  Status_Id = file.IsLocked ? ( int ) ObjectStatuses.Locked :  ( int ) ObjectStatuses.Enabled,
							  Time_Finished = file.TimeFinished,
							  Time_Started = file.TimeStarted
						  };

			// This must run after Sections is filled. MapDataSectionToWcf sets neither Author_Id
			// nor Data_File_Id, so this pass copies them from the file to every section below it.
			SetChildData( wcfFile );

			return wcfFile;
		}
		private void SetChildData( Result_File wcfFile )
		{
			foreach ( var section in wcfFile.Sections ?? new Result_Section[ 0 ] )
			{
				section.Author_Id = wcfFile.Author_Id;
				section.Data_File_Id = wcfFile.Data_File_Id;
				SetChildData( section );
			}
		}
		/// <summary>
		/// Each child takes its parent's own Data_Section_Id as its Parent_Data_Section_Id,
		/// so the nesting is kept at every level.
		/// </summary>
		private void SetChildData( Result_Section wcfSection )
		{
			foreach ( var section in wcfSection.SubSections ?? new Result_Section[ 0 ] )
			{
				// The level above has already set Author_Id and Data_File_Id on this section, so
				// they reach every depth unchanged.
				section.Author_Id = wcfSection.Author_Id;
				section.Data_File_Id = wcfSection.Data_File_Id;
				section.Parent_Data_Section_Id = wcfSection.Data_Section_Id;

				SetChildData( section );
			}
		}

		/// <summary>
		/// A file's own data sections come first, followed by one section per subfile. For a
		/// SubFile, the section whose SectionId equals the subfile's SectionId is skipped here.
		/// MapSubfileToWcf builds the subfile's own section from GetMainDataSection and places this
		/// method's output under it as SubSections. For a plain File, nothing is skipped.
		/// </summary>
		private Result_Section[] MapSubSectionsToWcf( FileBase file )
		{
			var result = new List<Result_Section>();

			foreach ( var section in file.Sections )
			{
				var subFile = file as SubFile;
				if ( subFile != null && subFile.SectionId == section.SectionId ) continue;

				var wcfSection = MapDataSectionToWcf( section, file );
				result.Add( wcfSection );
			}

			foreach( var subFile in file.GetAllSubFiles())
			{
				var wcfSection = MapSubfileToWcf( subFile );
				result.Add( wcfSection );
			}

			return result.ToArray();
		}

		private Result_Section MapSubfileToWcf( SubFile subFile )
		{
			var mainSection = subFile.GetMainDataSection();

			var section = MapDataSectionToWcf( mainSection, subFile );
			section.SubSections = MapSubSectionsToWcf( subFile );

			return section;
		}

		/// <summary>
		/// Visibility goes into Extra as "[INVIS]" or an empty string. Status and times come from
		/// the owning file, not the section.
		/// </summary>
		private Result_Section MapDataSectionToWcf( DataSection section, FileBase parent )
		{
			var wcfSection = new Result_Section
							 {
								 Answers = section.GetAllAnswers().Select( x => MapAnswerToWcf( x, parent ) ).ToArray(),
								 Client_Data_Section_Id = section.Id,
								 Data_Section_Id = section.ServerId,
								 Extra = section.IsVisible ? "" : "[INVIS]",
								 Section_Id = section.SectionId,
								 Status_Id = parent.IsLocked ? ( int ) ObjectStatuses.Locked : ( int ) ObjectStatuses.Enabled,
								 Time_Finished =  parent.TimeFinished,
								 Time_Started = parent.TimeStarted
							 };

			return wcfSection;
		}
		/// <summary>
		/// Status follows the owning file's lock state, and Data_Section_Id comes from the answer's
		/// Path.
		/// </summary>
		private Result_Answer MapAnswerToWcf( Answer answer, FileBase parent )
		{
			var wcfAnswer = new Result_Answer
							{
								Answer = answer.Data.Text,
								Answer2 = answer.Data.Text2,
								Answer_Id = answer.ServerId,
								Answer_Image = answer.Data.Image,
								Client_Data_Answer_Id = answer.Id,
								Data_Section_Id = answer.Path.DataSectionId,
								Extra = ConstructExtraString( answer ),
								Question_Id = answer.QuestionId,
								Status_Id = parent.IsLocked ? ( int ) ObjectStatuses.Locked : ( int ) ObjectStatuses.Enabled,
								Time_Finished = answer.TimeFinished
							};

			return wcfAnswer;
		}

		private string ConstructExtraString( Answer answer )
		{
			var extra = "";
			if ( answer.Data.Code.Any() ) extra += "CODE=" + string.Join( "@,@", answer.Data.Code ) + ";";
			if ( answer.Data.Score.Any() ) extra += "SCORE=" + string.Join( "@,@", answer.Data.Score ) + ";";
			if ( !answer.IsVisible ) extra += "[INVIS]";
			if ( answer.IsDummy ) extra += "[DUMMY]";
			if ( !string.IsNullOrEmpty( answer?.Data?.Geo ) ) extra += $"[GEO={answer.Data.Geo}]";

			return extra;
		}
	}
}
