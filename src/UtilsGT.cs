public partial class RMScript
{
	// The stock setting that Main overrides while the scenario loads.
	private bool m_bStockSkipBeautify;

	private void UtilsGT_PreInit()
	{
		m_bStockSkipBeautify = GetSkipBeautify();
	}

	private void UtilsGT_Init()
	{
		SetSkipBeautify( m_bStockSkipBeautify );
	}
}
