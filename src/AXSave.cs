/*
 * Keeps the save data as XML in "savegame.xml" inside an "ArkX" container on a storage device
 * chosen through the Guide selector. Load opens the selector asynchronously, and Update polls it;
 * when the selector finishes, Update runs CompleteLoad or Save according to the state that opened
 * it. m_State stays Idle between operations, and both CompleteLoad and Save refuse to start unless
 * it is Idle. Trial mode skips both loading and saving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace ArkX
{

    [Serializable()]
    public class AXLevelInfo
    {
        public int m_LevelID; //begin at 1
        public bool m_Unlocked;
        public bool m_Bought;
        /// <summary>
        /// -1 means no rank has been recorded yet.
        /// </summary>
        public int m_BestRank = -1;
    }

    [Serializable()]
    public class AXSavedData
    {
        public int m_MultiCount;
        public int m_Credits;
        public int m_SingleUnlocked;
        public int m_MultiUnlocked;

        public List<AXTrophy> m_TrophyList = new List<AXTrophy>();
        /// <summary>
        /// Unlock codes such as "2p", "4p" and "level37" that the game checks.
        /// </summary>
        public List<String> m_CodesList = new List<String>();
        public List<AXLevelInfo> m_LevelsList = new List<AXLevelInfo>();

    }

    /// <summary>
    /// AXSave class.
    ///
    /// Handles the save part of ArkX.
    /// </summary>
    public class AXSave : AXObject
    {
        // Storage and storage part        
		protected StorageDevice m_Storage;
		protected StorageContainer m_Container;
		/// <summary>
		/// Records which dialog is pending and whether a load or save is under way.
		/// </summary>
		protected AXSaveState m_State;		
        
		/// <summary>
		/// The pending selector result; null when no dialog is open.
		/// </summary>
		protected IAsyncResult m_DlgResult;

        public AXSavedData m_Data = new AXSavedData();

        /// <summary>
        /// Only the lists are emptied; the counters keep their values.
        /// </summary>
        public void Clear()
        {
            m_Data.m_CodesList.Clear();
            m_Data.m_LevelsList.Clear();
            m_Data.m_TrophyList.Clear();
        }

        public bool Update()
        {
            // Returns true only on the frame a finished selector result is handled.
            if (m_DlgResult == null) return false;
            if (!m_DlgResult.IsCompleted) return false;

            try
            {
                m_Storage = Guide.EndShowStorageDeviceSelector(m_DlgResult);
                // The state set when the selector was opened decides whether to load or to retry
                // the save.
                if (m_State == AXSaveState.ShowingDialog)
                {
                    m_State = AXSaveState.Idle;
                    CompleteLoad();
                }
                else if (m_State == AXSaveState.ShowingSaveDialog)
                {
                    m_State = AXSaveState.Idle;
                    Save();
                }
                // Cleared so the same result is not handled twice.
                m_DlgResult = null;
            }
            catch (Exception e)
            {
                // The failed dialog is dropped and the storage steps are free again.
                AXHelper.TraceError("Error with the storage device: " + e.Message);
                m_DlgResult = null;
                m_State = AXSaveState.Idle;
                return false;
            }
            return true;
        }

		public void CompleteLoad()
		{
			// Does nothing unless Idle; it returns to Idle at the end.
			if(m_State != AXSaveState.Idle)return;
			m_State = AXSaveState.Loading;

			// A container is opened only when a device has been chosen.
			if(m_Storage != null){
					m_Container = m_Storage.OpenContainer("ArkX");
			}
			if(m_Container != null){
				string filename = Path.Combine(m_Container.Path, "savegame.xml");
				// Open the file, creating it if necessary
				if(File.Exists(filename))
				{
					FileStream inFile = null;
					try
					{					
						inFile = File.Open(filename, FileMode.OpenOrCreate, FileAccess.Read);
						// Read the data from the file
                        XmlSerializer serializer = new XmlSerializer(typeof(AXSavedData));
                        XmlReaderSettings settings = new XmlReaderSettings();
                        // With no resolver, external resources named in the file are not fetched.
                        settings.XmlResolver = null;
                        XmlReader reader = XmlReader.Create(inFile, settings);
                        // A file that fails to open or read is logged and leaves m_Data as it was.
                        m_Data = (AXSavedData)serializer.Deserialize(reader);
					}
					catch (Exception e)
					{
						AXHelper.TraceError("Error reading the savedgame: " + e.Message);
					}
					if(inFile != null) inFile.Close();
				}
				// The container is released after each load.
				m_Container.Dispose();
				m_Container = null;
			}
			m_State = AXSaveState.Idle ;
		}

		public void Load(PlayerIndex p_Player)
		{
			try{
				// In trial mode no selector is shown, so nothing is loaded; exceptions here are
				// ignored.
				if(Guide.IsTrialMode)
				{
					return ;
				}
				// The selector is only shown when no device is held yet.
				if(m_Storage == null){
						m_DlgResult = Guide.BeginShowStorageDeviceSelector(p_Player, null,null);
						m_State = AXSaveState.ShowingDialog ;
				}
			}catch(Exception e)
			{
			}
		}

        #region Loading/Saving functions

        public void Save()
        {
			if(Guide.IsTrialMode)
			{
				return ;
			}
			// A save is refused while a dialog or another load or save is in progress.
			if(m_State != AXSaveState.Idle)return;

			FileStream outFile = null;
			try{
				if(m_Storage != null)
				{
					m_Container = m_Storage.OpenContainer("ArkX");
				}
				// With no device chosen, the method returns with the state still Idle and nothing
				// written.
				if(m_Container == null)
				{
					return;
				}
				m_State = AXSaveState.Saving;
				string filename = Path.Combine(m_Container.Path, "savegame.xml");
				// FileMode.Create truncates any existing save before the new data is written.
				outFile = File.Open(filename, FileMode.Create,FileAccess.ReadWrite);
                XmlSerializer serializer = new XmlSerializer(typeof(AXSavedData));
                serializer.Serialize(outFile, m_Data);
				outFile.Close();
				// The container is released after each successful write.
				m_Container.Dispose();
				m_Container = null;
				m_State = AXSaveState.Idle;
			}
			catch(Exception e)
			{
				// On any failure the file and container are closed, the device is dropped and, if
				// the main controller is signed in, the selector reopens; Update then retries the
				// save.
				if(outFile != null) outFile.Close();
				if(m_Container != null) m_Container.Dispose();
				m_Container = null;
				m_Storage = null;
				m_State = AXSaveState.Idle;
				try{
					// The selector reopens only if the main controller belongs to a signed-in
					// gamer.
					if(AXPlayer.IsConnected(AXObject.m_Game.MainController))
					{
						m_DlgResult = Guide.BeginShowStorageDeviceSelector(AXObject.m_Game.MainController,null,null);
						m_State = AXSaveState.ShowingSaveDialog ;
					}
				}catch(Exception ep)
				{
				}
			}
        }

        #endregion

        #region Accessors functions

        public bool HasTrophy(AXTrophy p_Trophy)
        {
            foreach (AXTrophy t in m_Data.m_TrophyList)
            {
                // Trophies are enum values, so any earlier grant of the same trophy counts.
                if (t == p_Trophy)
                {
                    return true;
                }
            }
            return false;
        }

        public void AddTrophy(AXTrophy p_Trophy)
        {
            // No duplicate check is done here; HasTrophy is separate.
            m_Data.m_TrophyList.Add(p_Trophy);
        }

        public void UnlockCode(String p_Code)
        {
            // Empty codes and codes already present are not added.
            if (p_Code == "") return;
            if (IsCodeUnlocked(p_Code))
            {
                return;
            }
            m_Data.m_CodesList.Add(p_Code);
        }

        public bool IsCodeUnlocked(String p_Code)
        {
            foreach (String code in m_Data.m_CodesList)
            {
                if (code == p_Code)
                {
                    return true;
                }
            }
            return false;
        }

        public AXLevelInfo GetOrCreateLevelInfo(int p_LevelID)
        {
            if (p_LevelID < 0) return null;
            // The list grows so that index p_LevelID-1 exists: with 2 entries and id 5, entries
            // for ids 3, 4 and 5 are added.
            for (int i = m_Data.m_LevelsList.Count; i < p_LevelID; i++)
            {
                AXLevelInfo li = new AXLevelInfo();
                li.m_LevelID = i + 1;
                m_Data.m_LevelsList.Add(li);
            }
            AXLevelInfo info = m_Data.m_LevelsList[p_LevelID - 1];
            return info;
        }
        #endregion
    }
}
