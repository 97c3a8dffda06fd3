/*
 * Converts between the service contract types and the local storage types. Service entities,
 * option groups, form catalogs and attachments become storage records, while stored result files
 * and attachments become service objects again. Nested data is handled by chained calls: a catalog
 * maps its forms through MapForm, each form maps its sections through MapSection, and each section
 * maps its questions through MapQuestion. An option group maps its items through MapBaseEntity and
 * its parent through MapBaseEntityGroup. The class holds no state, so its methods can be called in
 * any order.
 */
using System;
using System.Linq;
using PSWCF27;
using dalvaNex.Entities;
using dalvaNex.Files;
using dalvaNex.Forms;

namespace velterio.Mappers
{
	public class WcfToDatabaseMapper
	{
		/// <summary>
		/// Chooses the storage subtype by testing the input's runtime type in a fixed order. A null
		/// input fails every is test, so it also ends in the ArgumentException. Only fields
		/// declared on Base_Entity are copied, and Group_Id is left for the caller to set.
		/// </summary>
		public BaseEntity MapBaseEntity<T>( T wcfEntity ) where T : Base_Entity
		{
			BaseEntity entity;
			if ( wcfEntity is Asset ) entity = new Asset_();
			else if ( wcfEntity is Project ) entity = new Project_();
			else if ( wcfEntity is Business ) entity = new Business_();
			else if ( wcfEntity is Job ) entity = new Job_();
			else if ( wcfEntity is Option_Item ) entity = new OptionItem();
			else throw new ArgumentException( "The input wcfEntity was not of a type that could be mapped" );

			entity.Additional_Accounts = wcfEntity.Additional_Accounts;
			entity.Additional_Businesses = wcfEntity.Additional_Businesses;
			entity.Business_Id = wcfEntity.Business_Id;
			entity.Entity_Code = wcfEntity.Entity_Code;
			entity.Entity_Details = wcfEntity.Entity_Details;
			// The service's Entity_Id becomes the storage key Id, while the other fields keep
			// their names.
			entity.Id = wcfEntity.Entity_Id;
			entity.Entity_Index = wcfEntity.Entity_Index;
			entity.Entity_Name = wcfEntity.Entity_Name;
			entity.Entity_Photo = wcfEntity.Entity_Photo;
			entity.Entity_Score = wcfEntity.Entity_Score;
			entity.Entity_Settings = wcfEntity.Entity_Settings;
			entity.Extra = wcfEntity.Extra;
			entity.Flag_Id = wcfEntity.Flag_Id;
			entity.Parent_Entity_Id = wcfEntity.Parent_Entity_Id;
			entity.Project_Id = wcfEntity.Project_Id;
			entity.Reference_Number = wcfEntity.Reference_Number;
			entity.Status_Id = wcfEntity.Status_Id;
			entity.Time_Stamp = wcfEntity.Time_Stamp;
			entity.Type_Id = wcfEntity.Type_Id;

			return entity;
		}

		/// <summary>
		/// Maps an option list and its items. Each item is stamped with the list's Group_Id because
		/// MapBaseEntity does not set it. A null Items list stays null here, since the
		/// null-conditional skips both Select and ToList; this differs from the empty arrays used
		/// for form sections.
		/// </summary>
		public OptionList MapOptionList( Option_List wcfList )
		{
			var result = new OptionList
						 {
							 Business_Id = wcfList.Business_Id,
							 Extra = wcfList.Extra,
							 Flag_Id = wcfList.Flag_Id,
							 Id = wcfList.Group_Id,
							 Group_Name = wcfList.Group_Name,
							 Group_Settings = wcfList.Group_Settings,
							 Parent_Group_Id = wcfList.Parent_Group_Id,
							 Status_Id = wcfList.Status_Id,
							 Time_Stamp = wcfList.Time_Stamp,
							 Items = wcfList.Items?.Select( x =>
							 {
								 var y = MapBaseEntity( x );
								 y.Group_Id = wcfList.Group_Id;

								 return y;
							 } ).ToList()
						 };

			// Parent groups go through MapBaseEntityGroup, which recurses up the chain one level
			// per call until it reaches a group with no parent.
			if ( wcfList.Parent_Group != null ) result.Parent_Group = MapBaseEntityGroup( wcfList.Parent_Group );

			return result;
		}
		/// <summary>
		/// Only Option_List inputs are accepted. The null check comes after the type test, and null
		/// never matches is Option_List, so a null input still reaches its own message. Any other
		/// type fails with its Group_Id and runtime type in the message.
		/// </summary>
		public BaseEntityGroup MapBaseEntityGroup<T>( T wcfEntityGroup ) where T : Base_Entity_Group
		{
			BaseEntityGroup result;
			if ( wcfEntityGroup is Option_List ) result = new OptionList();
			else if ( wcfEntityGroup == null ) throw new ArgumentException( "The input wcfEntityGroup could not be mapped because it was null" );
			else throw new ArgumentException( $"The input {nameof( wcfEntityGroup )} could not be mapped. Id = {wcfEntityGroup.Group_Id}. Type={wcfEntityGroup.GetType()}" );

			result.Business_Id = wcfEntityGroup.Business_Id;
			result.Extra = wcfEntityGroup.Extra;
			result.Flag_Id = wcfEntityGroup.Flag_Id;
			result.Id = wcfEntityGroup.Group_Id;
			result.Group_Name = wcfEntityGroup.Group_Name;
			result.Group_Settings = wcfEntityGroup.Group_Settings;
			result.Parent_Group_Id = wcfEntityGroup.Parent_Group_Id;
			result.Status_Id = wcfEntityGroup.Status_Id;
			result.Time_Stamp = wcfEntityGroup.Time_Stamp;
			// As in MapOptionList, each item gets the group's Group_Id, and a null Items list
			// stays null.
			result.Items = wcfEntityGroup.Items?.Select( x =>
			{
				var y = MapBaseEntity( x );
				y.Group_Id = wcfEntityGroup.Group_Id;

				return y;
			} ).ToList();

			if ( wcfEntityGroup.Parent_Group != null )
				result.Parent_Group = MapBaseEntityGroup( wcfEntityGroup.Parent_Group );

			return result;
		}

		/// <summary>
		/// Maps a service attachment to a storage record, with Attachment_Id becoming Id.
		/// MapDatabaseAttachment below is the exact inverse, so the two field lists mirror each
		/// other.
		/// </summary>
		internal FormAttachment MapAttachment( Form_Attachment attachment )
		{
			var result = new FormAttachment
						 {
							 Attachment = attachment.Attachment,
							 Id = attachment.Attachment_Id,
							 Attachment_Settings = attachment.Attachment_Settings,
							 Attachment_Title = attachment.Attachment_Title,
							 Form_Id = attachment.Form_Id,
							 Question_Id = attachment.Question_Id,
							 Status_Id = attachment.Status_Id,
							 Type_Id = attachment.Type_Id
						 };
			return result;
		}
		internal Form_Attachment MapDatabaseAttachment( FormAttachment attachment )
		{
			var result = new Form_Attachment()
						 {
							 Attachment = attachment.Attachment,
							 Attachment_Id = attachment.Id,
							 Attachment_Settings = attachment.Attachment_Settings,
							 Attachment_Title = attachment.Attachment_Title,
							 Form_Id = attachment.Form_Id,
							 Question_Id = attachment.Question_Id,
							 Status_Id = attachment.Status_Id,
							 Type_Id = attachment.Type_Id
						 };
			return result;
		}

		/// <summary>
		/// A form with a Form_Id of zero or below, for example 0 or -3, comes back as a shell that
		/// holds only that Id, with no sections and no local defaults.
		/// </summary>
		public FormDefinition MapForm( Form_Definition wcfForm )
		{
			if ( wcfForm.Form_Id <= 0 ) return new FormDefinition { Id = wcfForm.Form_Id };

			// For a real form, Last_Used is set to the current UTC time and isFavourite and
			// hasUpdate start at 0, since none of these are read from the input. A null Sections
			// or Questions list becomes an empty array, so a mapped form with a positive id always
			// has non-null collections.
			var result = new FormDefinition
						 {
							 Last_Used = DateTime.UtcNow,
							 isFavourite = 0,
							 hasUpdate = 0,
							 Business_Id = wcfForm.Business_Id,
							 Catalog_Id = wcfForm.Catalog_Id,
							 Form_Brief = wcfForm.Form_Brief,
							 Form_Details = wcfForm.Form_Details,
							 Id = wcfForm.Form_Id,
							 Form_Image = wcfForm.Form_Image,
							 Form_Name = wcfForm.Form_Name,
							 Form_Parent_Id = wcfForm.Form_Parent_Id,
							 Form_Settings = wcfForm.Form_Settings,
							 Sections = wcfForm.Sections?.Select( x => MapSection( x ) ).ToArray() ?? new FormSection[0],
							 Status_Id = wcfForm.Status_Id,
							 System_Type_Id = wcfForm.System_Type_Id
						 };

			return result;
		}
		/// <summary>
		/// Copies section fields one to one, with Section_Id becoming Id; nested questions come
		/// from MapQuestion.
		/// </summary>
		private FormSection MapSection( Form_Section wcfSection )
		{
			var section = new FormSection
						  {
							  Category_Id = wcfSection.Category_Id,
							  Form_Id = wcfSection.Form_Id,
							  Questions = wcfSection.Questions?.Select( x => MapQuestion( x ) ).ToArray() ?? new FormQuestion[0],
							  Section_Brief = wcfSection.Section_Brief,
							  Section_Details = wcfSection.Section_Details,
							  Id = wcfSection.Section_Id,
							  Section_Index = wcfSection.Section_Index,
							  Section_Name = wcfSection.Section_Name,
							  Section_Settings = wcfSection.Section_Settings
						  };

			return section;
		}
		/// <summary>
		/// Copies question fields one to one, with Question_Id becoming Id.
		/// </summary>
		private FormQuestion MapQuestion( Form_Question wcfQuestion )
		{
			var question = new FormQuestion
						   {
							   Category_Id = wcfQuestion.Category_Id,
							   Option_List_Id = wcfQuestion.Option_List_Id,
							   Question = wcfQuestion.Question,
							   Question2 = wcfQuestion.Question2,
							   Question_Brief = wcfQuestion.Question_Brief,
							   Question_Details = wcfQuestion.Question_Details,
							   Id = wcfQuestion.Question_Id,
							   Question_Image = wcfQuestion.Question_Image,
							   Question_Index = wcfQuestion.Question_Index,
							   Question_Name = wcfQuestion.Question_Name,
							   Question_Settings = wcfQuestion.Question_Settings,
							   Section_Id = wcfQuestion.Section_Id
						   };

			return question;
		}

		/// <summary>
		/// Catalogs start with IsHidden set to 0. Each form goes through MapForm, so a catalog can
		/// hold shell forms for entries whose Form_Id is zero or below. A null Forms list becomes
		/// an empty array.
		/// </summary>
		public FormCatalog MapCatalog( Form_Catalog wcfCatalog )
		{
			var catalog = new FormCatalog
						  {
							  IsHidden = 0,
							  Business_Id = wcfCatalog.Business_Id,
							  Id = wcfCatalog.Catalog_Id,
							  Catalog_Image = wcfCatalog.Catalog_Image,
							  Catalog_Index = wcfCatalog.Catalog_Index,
							  Catalog_Name = wcfCatalog.Catalog_Name,
							  Catalog_Settings = wcfCatalog.Catalog_Settings,
							  Forms = wcfCatalog.Forms?.Select( x => MapForm( x ) ).ToArray() ?? new FormDefinition[0],
							  Status_Id = wcfCatalog.Status_Id,
							  System_Type_Id = wcfCatalog.System_Type_Id
						  };

			return catalog;
		}

		/// <summary>
		/// Works in the other direction, from a stored result file to the service type. The local
		/// Id is sent as Client_Data_File_Id and Server_Id is sent as Data_File_Id. The same split
		/// between client and server ids applies to sections and answers.
		/// </summary>
		public Result_File MapDatabaseFile( ResultFile legacyFile )
		{
			var file = new Result_File
					   {
						   Author_Id = legacyFile.Author_Id,
						   Client_Data_File_Id = legacyFile.Id,
						   Data_File_Id = legacyFile.Server_Id,
						   Extra = legacyFile.Extra,
						   File_Name = legacyFile.File_Name,
						   Form_Id = legacyFile.Form_Id,
						   GEO = legacyFile.GEO,
						   Sections = legacyFile.Sections?.Select( x => MapDatabaseSection( x, legacyFile ) ).ToArray() ?? new Result_Section[0],
						   Status_Id = legacyFile.Status_Id,
						   Time_Finished = legacyFile.Time_Finished,
						   Time_Started = legacyFile.Time_Started
					   };

			return file;
		}
		/// <summary>
		/// The root file is passed down through every recursive call, so each section at any depth
		/// takes the root's Author_Id. Data_File_Id and the other ids come from the section itself.
		/// SubSections recurse through this method, and null Answers or SubSections become empty
		/// arrays.
		/// </summary>
		private Result_Section MapDatabaseSection( ResultSection section, ResultFile root )
		{
			var wcfSection = new Result_Section
							 {
								 Answers = section.Answers?.Select( x => MapDatabaseAnswer( x ) ).ToArray() ?? new Result_Answer[0],
								 Author_Id = root.Author_Id,
								 Client_Data_Section_Id = section.Id,
								 Data_File_Id = section.Data_File_Id,
								 Data_Section_Id = section.serverDataSectionId,
								 Extra = section.Extra,
								 GEO = section.GEO,
								 Parent_Data_Section_Id = section.Parent_Data_Section_Id,
								 Section_Id = section.Section_Id,
								 Status_Id = section.Status_Id,
								 SubSections = section.SubSections?.Select( x => MapDatabaseSection( x, root ) ).ToArray() ?? new Result_Section[0],
								 Time_Finished = section.Time_Finished,
								 Time_Started = section.Time_Started
							 };

			return wcfSection;
		}
		/// <summary>
		/// The stored Id becomes Client_Data_Answer_Id, and serverAnswerId becomes Answer_Id.
		/// </summary>
		private Result_Answer MapDatabaseAnswer( ResultAnswer x )
		{
			var answer = new Result_Answer
						 {
							 Answer = x.Answer,
							 Answer2 = x.Answer2,
							 Answer_Id = x.serverAnswerId,
							 Answer_Image = x.Answer_Image,
							 Client_Data_Answer_Id = x.Id,
							 Data_Section_Id = x.Data_Section_Id,
							 Extra = x.Extra,
							 Question_Id = x.Question_Id,
							 Status_Id = x.Status_Id,
							 Time_Finished = x.Time_Finished
						 };

			return answer;
		}
	}
}
