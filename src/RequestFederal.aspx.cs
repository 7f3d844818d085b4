/*
 * On first load, builds an ampersand-joined name=value request from the incoming query string and
 * appends an HMAC-SHA256 hash of selected fields. The hash key comes from a product mapping stored
 * procedure. The whole string is then AES-encrypted with a configured key and IV. The ciphertext
 * goes into the hidden field enc, and strURL receives the BankURL parameter ending in "?". Any
 * failure is logged and the browser is sent to Error.aspx.
 */
#region NameSpaces
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
#endregion
public partial class PaymentGateway_RequestFederal : System.Web.UI.Page
{
    /// <summary>
    /// Set only on the success path, and always ends with "?" there.
    /// </summary>
    protected string strURL = string.Empty;

    /// <summary>
    /// Accumulates the plain request; HASH is appended last, so it travels inside the encrypted
    /// payload.
    /// </summary>
    public string strData = string.Empty;
    public string strEncData = string.Empty;
    public string strProductId = string.Empty;
    /// <summary>
    /// Taken from the first row of the mapping result; config keys supply the encryption key and
    /// IV.
    /// </summary>
    public string strFederalHMACKey = string.Empty;
    public string strFederalEncKey = string.Empty;
    public string strFederalEncIV = string.Empty;
    public string strHASHData = string.Empty;

    #region User Defined Properties

    protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }

    #endregion

    #region Local Variable Declaration

    /// <summary>
    /// Receives the AES ciphertext of strData.
    /// </summary>
    protected System.Web.UI.HtmlControls.HtmlInputHidden enc;

    #endregion
   
   

    #region Form Events

    /// <summary>
    /// Description  : To Perform the Page Load operation
    /// Input Params : --NA--
    /// Output Params: --NA--
    /// </summary>    
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            Database objDB = DatabaseFactory.CreateDatabase(FT.GenericBL.GenericConfigManager.PG_CONN_STRING, true);
            DataSet dsBankProdMapping = new DataSet();

            // Nothing is rebuilt on postback, so the fields and enc keep their initial values.
            if (!Page.IsPostBack)
            {
                strData = "Action.ShoppingMall.Login.Init=Y";
                // A missing parameter converts to null and concatenates as empty, so an absent MD
                // still yields "&MD=".
                strData = strData + "&BankId=" + Convert.ToString(Request.QueryString["BankId"]);
                strData = strData + "&MD=" + Convert.ToString(Request.QueryString["MD"]);
                strData = strData + "&PID=" + Convert.ToString(Request.QueryString["PID"]);
                strData = strData + "&PRN=" + Convert.ToString(Request.QueryString["PRN"]);
                strData = strData + "&ITC=" + Convert.ToString(Request.QueryString["ITC"]);
                strData = strData + "&AMT=" + Convert.ToString(Request.QueryString["AMT"]);
                strData = strData + "&CRN=" + Convert.ToString(Request.QueryString["CRN"]);
                strData = strData + "&USER_LANG_ID=" + Convert.ToString(Request.QueryString["USER_LANG_ID"]);
                strData = strData + "&STATFLG=" + Convert.ToString(Request.QueryString["STATFLG"]);
                strData = strData + "&UserType=" + Convert.ToString(Request.QueryString["UserType"]);
                strData = strData + "&AppType=" + Convert.ToString(Request.QueryString["AppType"]);
                strData = strData + "&CG=" + Convert.ToString(Request.QueryString["CG"]);
                strData = strData + "&RU=" + Convert.ToString(Request.QueryString["RU"]);

                strProductId = Convert.ToString(Request.QueryString["ProductId"]);

                // Arguments are the literal "FED", the product id from the query string and an
                // empty string.
                dsBankProdMapping = objDB.ExecuteDataSet("stp_GetBankProductMappingDetails", "FED", strProductId, String.Empty);

                // If the procedure returns no rows, Rows[0] throws, and the catch block redirects
                // to Error.aspx.
                strFederalHMACKey = Convert.ToString(dsBankProdMapping.Tables[0].Rows[0]["sATOMRequestHASHKey"]);
                strFederalEncKey = FT.GenericBL.PGConfigManager.PG_FED_ENCRYPTION_KEY;
                strFederalEncIV = FT.GenericBL.PGConfigManager.PG_FED_ENCRYPTION_IV;                

                // All three values must be non-empty; otherwise nothing is hashed or encrypted.
                if (strFederalHMACKey != null && strFederalHMACKey.Length > 0 && strFederalEncKey != null && strFederalEncKey.Length > 0 && strFederalEncIV != null && strFederalEncIV.Length > 0)
                {
                    // Fields are joined with "|" in fixed order, e.g. PID=P1, PRN=42, ITC=X,
                    // AMT=10.00 gives "P1|42|X|10.00"; reordering changes the hash.
                    string strTextToHash = Convert.ToString(Request.QueryString["PID"]) + "|" + Convert.ToString(Request.QueryString["PRN"]) + "|" + Convert.ToString(Request.QueryString["ITC"]) + "|" + Convert.ToString(Request.QueryString["AMT"]);
                    strHASHData = FT.GenericBL.GenericMethods.CalcHMACSHA256Hash(strTextToHash, strFederalHMACKey);

                    strData = strData + "&HASH=" + strHASHData;

                    FT.LogWriter.WriteLog("RequestFederal.aspx", "Page_Load", "Request :" + strData, "PG");
                    // Encryption runs after HASH is appended, so the hash is part of the
                    // ciphertext.
                    strEncData = FT.GenericBL.GenericMethods.EncryptAES(strData, strFederalEncKey, strFederalEncIV);
                    FT.LogWriter.WriteLog("RequestFederal.aspx", "Page_Load", "Encrypted Request :" + strEncData, "PG");

                    enc.Value = strEncData;
                    strURL = Convert.ToString(Request.QueryString["BankURL"]);

                    strURL = strURL.EndsWith("?") ? strURL : strURL + "?";
                    // This setting is process-wide and affects later outbound connections from the
                    // application, not only this page.
                    System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                }
                else
                {
                    FT.LogWriter.WriteLog("RequestFederal.aspx", "Page_Load", "Kindly check Federal keys in configuration", "PG");
                    // Passing false does not end the response, so the rest of the page lifecycle
                    // still runs.
                    Response.Redirect("Error.aspx", false);
                }
            }
        }
        catch (Exception ex)
        {
            // Logs the full exception text, covering database, row lookup, encryption and URL
            // failures alike.
            FT.LogWriter.WriteLog("RequestFederal.aspx", "Page_Load", ex.ToString(), "PG");
            Response.Redirect("Error.aspx", false);
        }

       }
       #endregion

}
