// Stand-in for DNTCaptcha.Core (not served by NuGet here): an image-free captcha. The
// <dnt-captcha> tag asks for the sum of two numbers and carries the answer in a protected hidden
// field; the validator checks the posted answer against it.
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Razor.TagHelpers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System.Net;
using System.Security.Cryptography;

namespace DNTCaptcha.Core
{
    public class CaptchaComponent
    {
        public string CaptchaInputName { get; set; } = "DNTCaptchaInputText";
        public string CaptchaHiddenInputName { get; set; } = "DNTCaptchaText";
    }

    public class DNTCaptchaOptions
    {
        public CaptchaComponent CaptchaComponent { get; set; } = new CaptchaComponent();
        public TimeSpan Lifetime { get; set; } = TimeSpan.FromMinutes(10);
    }

    public interface IDNTCaptchaValidatorService
    {
        bool HasRequestValidCaptchaEntry();
    }

    public static class DNTCaptchaServiceCollectionExtensions
    {
        public static IServiceCollection AddDNTCaptcha(this IServiceCollection services, Action<DNTCaptchaOptions>? configure = null)
        {
            services.AddDataProtection();
            services.AddHttpContextAccessor();
            services.Configure(configure ?? (_ => { }));
            services.AddScoped<IDNTCaptchaValidatorService, DNTCaptchaValidatorService>();
            return services;
        }
    }

    static class CaptchaProtector
    {
        public static IDataProtector For(IDataProtectionProvider provider) => provider.CreateProtector("DNTCaptcha.Core");
    }

    public class DNTCaptchaValidatorService : IDNTCaptchaValidatorService
    {
        readonly IHttpContextAccessor _accessor;
        readonly IDataProtector _protector;
        readonly DNTCaptchaOptions _options;

        public DNTCaptchaValidatorService(IHttpContextAccessor accessor, IDataProtectionProvider provider, IOptions<DNTCaptchaOptions> options)
        {
            _accessor = accessor;
            _protector = CaptchaProtector.For(provider);
            _options = options.Value;
        }

        /// <summary>
        /// The posted answer equals the one in the hidden field, which is ours and not expired.
        /// </summary>
        public bool HasRequestValidCaptchaEntry()
        {
            var request = _accessor.HttpContext?.Request;
            if (request == null || !request.HasFormContentType)
                return false;
            var token = request.Form[_options.CaptchaComponent.CaptchaHiddenInputName].ToString();
            var answer = request.Form[_options.CaptchaComponent.CaptchaInputName].ToString().Trim();
            try
            {
                var parts = _protector.Unprotect(token).Split('|');
                return new DateTime(long.Parse(parts[1]), DateTimeKind.Utc) > DateTime.UtcNow && parts[0] == answer;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    [HtmlTargetElement("dnt-captcha")]
    public class DNTCaptchaTagHelper : TagHelper
    {
        readonly IDataProtector _protector;
        readonly DNTCaptchaOptions _options;

        public DNTCaptchaTagHelper(IDataProtectionProvider provider, IOptions<DNTCaptchaOptions> options)
        {
            _protector = CaptchaProtector.For(provider);
            _options = options.Value;
        }

        /// <summary>
        /// The real tag helper's attributes, such as its number range and language, have no
        /// properties here, so the question is always the sum of two numbers from 1 to 9, since
        /// GetInt32's upper bound is exclusive.
        /// </summary>
        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            int first = RandomNumberGenerator.GetInt32(1, 10), second = RandomNumberGenerator.GetInt32(1, 10);
            var token = _protector.Protect($"{first + second}|{DateTime.UtcNow.Add(_options.Lifetime).Ticks}");
            output.TagName = "div";
            output.Attributes.SetAttribute("class", "dnt-captcha");
            output.Content.SetHtmlContent(
                $"<label for=\"{_options.CaptchaComponent.CaptchaInputName}\" class=\"dnt-captcha-question\">{first} + {second} = ?</label>" +
                $"<input type=\"hidden\" name=\"{_options.CaptchaComponent.CaptchaHiddenInputName}\" value=\"{WebUtility.HtmlEncode(token)}\" />" +
                $"<input type=\"text\" id=\"{_options.CaptchaComponent.CaptchaInputName}\" name=\"{_options.CaptchaComponent.CaptchaInputName}\" autocomplete=\"off\" />");
        }
    }
}
