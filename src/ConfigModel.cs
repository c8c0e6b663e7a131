using System.Collections.Generic;
using System.Xml.Serialization;

namespace jp.RenneBex.runpathJunior
{
    /// <summary>
    /// configurationルートの操作用クラス
    /// </summary>
    [XmlRoot("configration")]
    public class ConfigData
    {
        /// <summary>
        /// XMLパス文字列の取扱に関する情報を操作している
        /// extantionタグ配下の情報をうける
        /// </summary>
        [XmlElement("extention")]
        public ExtentionModel Ext { get; set; }

        /// <summary>
        /// 置換モデルリストを操作している
        /// </summary>
        [XmlElement("converter")]
        public List<ConverterModel> ConverterModels { get; set; }

        /// <summary>
        /// メッセージの構成設定を生成する
        /// </summary>
        [XmlElement("message")]
        public MessageModel MsgConfig { get; set; }
    }

    /// <summary>
    /// Messageの構成情報を操作している
    /// </summary>
    public class MessageModel
    {
        /// <summary>
        /// 一時表示のメッセージ表示時間を取得したり操作している
        /// </summary>
        [XmlElement("delay")]
        public int Interval { get; set; }

        /// <summary>
        /// 表示形式に関する設定をもつ
        /// </summary>
        [XmlElement("showas")]
        public ShowAsAttr ShowAs { get; set; }

    }

    /// <summary>
    /// 表示設定の操作用クラス
    /// </summary>
    public class ShowAsAttr
    {
        /// <summary>
        /// ふきだし形式で表示するかを操作している
        /// </summary>
        [XmlAttribute("balloon")]
        public bool isBalloon { get; set; }

    }

    /// <summary>
    /// extentionタグの情報を操作している
    /// </summary>
    public class ExtentionModel
    {
    }

    /// <summary>
    /// パス文字列の置換規則を操作している
    /// </summary>
    public class ConverterModel
    {
        /// <summary>
        /// 置換前の文字列
        /// </summary>
        [XmlElement("from")]
        public string From { get; set; }

        /// <summary>
        /// 置換後の文字列
        /// </summary>
        [XmlElement("to")]
        public string To { get; set; }
    }
}
