/*
 * Holds the settings for one communicator run as plain settable properties, with only the timeout
 * checked and adjusted when it is assigned.
 */
using System.Windows.Forms;

namespace CYTAFEN;

public class ComunicadorParams
{
	/// <summary>
	/// Used until TimeOut is assigned, and again whenever an assigned value cannot be parsed.
	/// </summary>
	private string timeOut = "8";

	public string NumeroSerie { get; set; }

	public string EnderecoIP { get; set; }

	public string PortaComunicacao { get; set; }

	public string DataHora { get; set; }

	public string CaminhoLog { get; set; }

	public string SenhaDados { get; set; }

	public bool ModoUSB { get; set; }

	public bool ModoOculto { get; set; }

	public bool ValidaPIS { get; set; }

	public string CaminhoArquivo { get; set; }

	public string CaminhoColeta { get; set; }

	public string NomeArquivoColeta { get; set; }

	public bool EjetarPenDrive { get; set; }

	public bool ModoWeb { get; set; }

	public bool ModoIncremental { get; set; }

	public string CaminhoWeb { get; set; }

	public string DadoExtra { get; set; }

	public string TimeOut
	{
		get
		{
			return timeOut;
		}
		set
		{
			// The literal "i" is stored unchanged. Any other text must parse as a short:
			// unparsable text falls back to "8", and values above 60 are capped, so "90" becomes
			// "60" while "45" stays "45".
			if (value != "i")
			{
				if (!short.TryParse(value, out var result))
				{
					timeOut = "8";
				}
				else if (result > 60)
				{
					timeOut = "60";
				}
				else
				{
					timeOut = result.ToString();
				}
			}
			else
			{
				timeOut = value;
			}
		}
	}
}
