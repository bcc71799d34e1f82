/*
 * Lazily builds one process-wide configuration object by reading a binary resource named config on
 * the first access to Instance. Read pulls length-prefixed strings with BinaryReader in a fixed
 * order into the fields, so the resource must be written in exactly that order. The version code
 * is stored as text and parsed. Outside play mode, or when the resource is missing, the fields
 * keep their empty defaults and version code 1.
 */
using System;
using System.IO;
using UnityEngine;

    internal class GameConfData
    {
        public string m_AppName = String.Empty;

        public string m_BundleAndroid = String.Empty;
        public string m_BundleIOS = String.Empty;

        public string m_ItunesID = String.Empty;

        public int m_VersionCode = 1;
        public string m_BundleVersion = String.Empty;

        public string m_Public_key = String.Empty;

        public string m_AndroidAdMobBanner = String.Empty;
        public string m_AndroidAdMobInter = String.Empty;
        public string m_AndroidAdMobRewarded = String.Empty;

        public string m_AppLovinKey = String.Empty;

        public string m_GameType = String.Empty;

		/// <summary>
		/// Built with the object rather than read from the resource; billing setup iterates its
		/// price table.
		/// </summary>
		public PriceManager m_priceManager=new PriceManager();

        public static GameConfData Instance
        {
            get
            {
                if (m_Instance != null)
                {
                    return m_Instance;
                }
                m_Instance = new GameConfData();
                m_Instance.Read();
                return m_Instance;
            }
        }

        private static GameConfData m_Instance = null;

        void Read()
        {
            TextAsset text = null;
			if (Application.isPlaying)
            {
				text = (TextAsset)Resources.Load("config", typeof(TextAsset));
                if (text != null)
                {
                    {
                        using (MemoryStream fr = new MemoryStream(text.bytes))
                        using (BinaryReader fr_rd = new BinaryReader(fr))
                        {
                            m_AppName = fr_rd.ReadString();
                            m_BundleAndroid = fr_rd.ReadString();
                            m_BundleIOS = fr_rd.ReadString();
                            m_ItunesID = fr_rd.ReadString();

                            m_BundleVersion = fr_rd.ReadString();
                            // int.Parse throws on non-numeric text, and the instance is already
                            // cached by then, so later accesses see only the fields read before
                            // the failure.
                            m_VersionCode = int.Parse(fr_rd.ReadString());

                            m_Public_key = fr_rd.ReadString();

                            m_AndroidAdMobBanner = fr_rd.ReadString();
                            m_AndroidAdMobInter = fr_rd.ReadString();
                            m_AndroidAdMobRewarded = fr_rd.ReadString();

                            m_AppLovinKey = fr_rd.ReadString();
                            m_GameType = fr_rd.ReadString();
                        }
                    }
                }
                else
                {
                    Debug.Log("------------------------->>> config==null!!!");
                }
            }
        }
		
		
    }
