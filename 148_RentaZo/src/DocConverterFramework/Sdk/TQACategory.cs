using System;
using System.Collections.Generic;
using System.Xml;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Sdk
{
    /* EXAMPLE: FLUENCY CATEGORY BLOCK FROM A .SDLXLIFF FILE
                OR ITS SUBCATEGORIES
    
    <Category>
      <Description>The overall fluency and readability of the translation.</Description>
      <Id>b87d1539-5a77-4204-9a9d-05b41c3a7bf0</Id>
      <Name>Fluency</Name>
      <SubCategories>
        <SubCategory>
          <Abbreviation>Grammar</Abbreviation>
          <CommentHint>If possible, describe what was wrong (word order, incorrect use of any part of speech, etc.).</CommentHint>
          <CommentRequired>false</CommentRequired>
          <Description>There were instances of poor grammar (wrong word order, incorrect use of any part of speech, etc.) in the translation.</Description>
          <Id>739e8b50-e6a9-4960-9033-a5e903656b14</Id>
          <Name>Grammar</Name>
          <SubCategories />
        </SubCategory>
        <SubCategory>
          <Abbreviation>Spelling</Abbreviation>
          <CommentHint>If possible, identify which words were misspelled.</CommentHint>
          <CommentRequired>false</CommentRequired>
          <Description>There were instances of incorrectly spelled words in the translation.</Description>
          <Id>91d8f40b-6ce7-4b62-b268-c188d9c20293</Id>
          <Name>Spelling</Name>
          <SubCategories />
        </SubCategory>
        <SubCategory>
          <Abbreviation>Style</Abbreviation>
          <CommentHint>If possible, indicate whether the wrong tone was used, the wrong persona, or the locale conventions were not followed.</CommentHint>
          <CommentRequired>false</CommentRequired>
          <Description>There were instances when the style of the translation did not match the content—using the wrong tone, the wrong persona, or not following the locale conventions.</Description>
          <Id>c7352908-de56-4a06-ae78-9f6e30da1167</Id>
          <Name>Style</Name>
          <SubCategories />
        </SubCategory>
      </SubCategories>
    </Category>
     */
    public class TQACategory
    {
        private string abbreviation;
        private String commentHint;
        private bool commentRequired;
        public readonly string Description;
        public readonly Guid Id;
        public readonly string Name;
        private Dictionary<Guid, TQACategory> subCategories;

        
        public TQACategory()
        {
            this.abbreviation = String.Empty;
            this.commentHint = String.Empty;
            this.commentRequired = false;
            this.Description = String.Empty;
            this.Id = default(Guid);
            this.Name = String.Empty;
            this.subCategories = new Dictionary<Guid, TQACategory>();
        }

        public TQACategory(XmlElement categoryEl) : this()
        {
            if (categoryEl.LocalName != "Category" && categoryEl.LocalName != "SubCategory") 
            {
                throw new Exception("Wrong element, cannot read assessment category nor subcaterogy!");
            }

            foreach (XmlElement element in categoryEl.ChildNodes)
            {
                switch (element.LocalName)
                {
                    case "Abbreviation":
                        this.abbreviation = element.InnerText;
                        break;
                    case "CommentHint":
                        this.commentHint = element.InnerText;
                        break;
                    case "CommentRequired":
                        this.commentRequired = (element.InnerText == "true");
                        break;
                    case "Description":
                        this.Description = element.InnerText;
                        break;
                    case "Id":
                        this.Id = new Guid(element.InnerText);
                        break;
                    case "Name":
                        this.Name = element.InnerText;
                        break;
                    case "SubCategories":
                        this.subCategories = this.readSubCategories(element);
                        break;
                }
            }
        }

        private Dictionary<Guid, TQACategory> readSubCategories(XmlElement subCatListEl)
        {
            if (subCatListEl.LocalName != "SubCategories")
            {
                throw new Exception("Wrong element, no TQA subcategories here!");
            }

            Dictionary<Guid, TQACategory> subCategories = new Dictionary<Guid, TQACategory>();

            if (subCatListEl.IsEmpty || subCatListEl.GetElementsByTagName("SubCategory").Count == 0)
            {
                return subCategories;
            }

            foreach (XmlElement element in subCatListEl.ChildNodes)
            {
                if (element.LocalName == "SubCategory") 
                {
                    TQACategory cat = new TQACategory(element);
                    subCategories.Add(cat.Id, cat);
                }
            }
            return subCategories;
        }

        public TQACategory GetSubCategory(Guid id)
        {
            if (subCategories.ContainsKey(id)) {
                return subCategories[id];
            }
            return null;
        }

        public Guid GetSubCategoryGuid(string subCatName)
        {
            foreach (TQACategory subCat in subCategories.Values) {
                if (subCat.Name.Equals(subCatName)) {
                    return subCat.Id;
                }
            }
            throw new Exception("TQA subcategory not found!");
        }
    }

}
