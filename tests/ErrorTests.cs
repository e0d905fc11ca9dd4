/*
 * Checks that error.GetErrorMessage gives each negative error code its own message constant. It
 * also checks that error.timeout, which has no entry of its own, falls through to the
 * undefined-error text.
 */
using APB_3;
using Xunit;

public class ErrorTests
{
	[Theory]
	[InlineData(-1, error.msg_err)]
	[InlineData(-2, error.msg_invalid)]
	[InlineData(-3, error.msg_mes_noexec)]
	[InlineData(-4, error.msg_mes_interrupt)]
	[InlineData(-10, error.msg_usb_err)]
	[InlineData(-11, error.msg_usb_connect)]
	[InlineData(-12, error.msg_usb_invalid)]
	[InlineData(-13, error.msg_usb_timeout)]
	[InlineData(-14, error.msg_usb_readerr)]
	[InlineData(-15, error.msg_usb_writeerr)]
	[InlineData(-16, error.msg_usb_mutex)]
	[InlineData(-17, error.msg_usb_err)]
	[InlineData(-20, error.msg_fpga_err)]
	[InlineData(-21, error.msg_fpga_config)]
	[InlineData(-30, error.msg_df_err)]
	[InlineData(-31, error.msg_dfwrite_err)]
	[InlineData(-40, error.msg_op_err)]
	[InlineData(error.timeout, "E:未定義エラー")]
	public void GetErrorMessage_maps_each_code_and_any_other_to_undefined(int errno, string expected)
	{
		// Codes -10 and -17 both expect msg_usb_err, so one message can serve two codes.
		Assert.Equal(expected, error.GetErrorMessage(errno));
	}
}
