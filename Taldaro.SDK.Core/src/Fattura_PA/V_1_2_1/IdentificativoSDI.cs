namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
}
